/*
 * Each frame, forces this object's world Y to 11.5, keeping X and Z.
 */
using UnityEngine;

public class TansakuScreen_CharaShadow : MonoBehaviour
{
	float m_Height = 11.5f;		// 影の高さ.

	void Update()
	{
		Vector3 pos = transform.position;
		pos.y = m_Height;
		transform.position = pos;
	}
}
