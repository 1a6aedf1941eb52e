/*
 * Counts down two timers each frame. It stops particle emission once emitTime runs out and
 * destroys the game object once time runs out. ApplyDamage re-enables the component.
 */
using System;

[System.Serializable]
public class TimedParticleEffect : UnityEngine.MonoBehaviour
{
  public float time = 3;
  public float emitTime = 2;
  public UnityEngine.GameObject effect;
  public virtual void ApplyDamage()
  {
    this.enabled = true;
  }

  public virtual void Update()
  {
    time -= UnityEngine.Time.deltaTime;
    emitTime -= UnityEngine.Time.deltaTime;
    // The negated test also fires at exactly zero.
    if (!(emitTime > 0))
    {
      this.GetComponent<UnityEngine.ParticleEmitter>().emit = false;
    }

    if (!(time > 0))
    {
      UnityEngine.Object.Destroy((UnityEngine.Object) this.gameObject);
    }
  }
}
