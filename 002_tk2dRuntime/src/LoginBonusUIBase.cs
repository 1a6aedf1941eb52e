/*
 * Base for login bonus screens: a state behaviour that reports when finished.
 */
using UnityEngine;

public abstract class LoginBonusUIBase : StateBehaviour
{
    public abstract bool IsEnd();
}
