/*
 * Scrolls texture offsets on named materials of this object's renderer. Awake matches each entry
 * of materialName to the index of a renderer material, and Update uses that index to move the
 * material's texture. The arrays scrollSpeedX, scrollSpeedY and propertyName are read at the same
 * index i as materialName, so they need at least as many entries.
 */
using System;

[System.Serializable]
public class AnimUV : UnityEngine.MonoBehaviour
{
  public float[] scrollSpeedX;
  public float[] scrollSpeedY;
  public string[] materialName;
  public string[] propertyName;
  int[] materialID;
  bool initialized;
  UnityEngine.Renderer m_Renderer;
  public virtual void Awake()
  {
    // With no names, initialized stays false and Update does nothing.
    if (UnityScript.Lang.Extensions.get_length((System.Array) materialName) <= 0)
    {
      initialized = false;
      return;
    }

    materialID = (int[]) new UnityScript.Lang.Array(UnityScript.Lang.Extensions.get_length((System.Array) materialName)).ToBuiltin(typeof (int));
    var i = 0;
    var j = 0;
    for (i = 0; i < UnityScript.Lang.Extensions.get_length((System.Array) materialName); i++)
    {
      // -1 marks a name with no matching material, and Update skips those entries.
      materialID[i] = -1;
    }

    m_Renderer = this.GetComponent<UnityEngine.Renderer>();
    for (i = 0; i < UnityScript.Lang.Extensions.get_length((System.Array) materialName); i++)
    {
      for (j = 0; j < UnityScript.Lang.Extensions.get_length((System.Array) (m_Renderer.materials)); j++)
      {
        // An empty separator array splits on whitespace, so "Water (Instance)" is compared as
        // "Water".
        var names = ((UnityEngine.Object) (m_Renderer.materials[j])).name.Split(new System.Char[]{});
        if (names[0] == materialName[i])
        {
          materialID[i] = j;
          // Breaking keeps the first matching material.
          break;
        }
      }
    }

    this.initialized = true;
  }

  public virtual void Update()
  {
    if (!this.initialized)
    {
      return;
    }

    var i = 0;
    for (i = 0; i < UnityScript.Lang.Extensions.get_length((System.Array) materialID); i++)
    {
      if (materialID[i] >= 0)
      {
        // The offset grows linearly with Time.time; for example, speed 0.5 at 4 seconds gives 2.
        var offsetX = UnityEngine.Time.time * scrollSpeedX[i];
        var offsetY = UnityEngine.Time.time * scrollSpeedY[i];
        m_Renderer.materials[materialID[i]].SetTextureOffset(propertyName[i], new UnityEngine.Vector2(offsetX, offsetY));
      }
    }
  }
}
