// Stand-in for the bloom and lens flare image effect: nothing is rendered here, the component only
// holds its enabled flag.
using UnityEngine;

public class BloomAndLensFlares : MonoBehaviour
{
}
