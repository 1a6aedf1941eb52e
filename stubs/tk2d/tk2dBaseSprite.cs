// Stand-in for 2D Toolkit (tk2d): the sprite base class. It holds the collection, sprite id, colour and scale;
// subclasses build the geometry through the abstract members.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] protected tk2dSpriteCollectionData collection;
	[SerializeField] protected Color _color = Color.white;
	[SerializeField] protected Vector3 _scale = Vector3.one;
	[SerializeField] protected int _spriteId = 0;

	public tk2dSpriteCollectionData Collection
	{
		get { return collection; }
		set { collection = value; }
	}

	public int spriteId
	{
		get { return _spriteId; }
		set
		{
			if (value != _spriteId)
			{
				_spriteId = value;
				if (CurrentDefinition() != null)
				{
					UpdateGeometry();
					UpdateMaterial();
				}
			}
		}
	}

	public Color color
	{
		get { return _color; }
		set
		{
			_color = value;
			if (CurrentDefinition() != null)
				UpdateColors();
		}
	}

	public Vector3 scale
	{
		get { return _scale; }
		set
		{
			_scale = value;
			if (CurrentDefinition() != null)
				UpdateVertices();
		}
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		_spriteId = newSpriteId;
		if (CurrentDefinition() != null)
		{
			UpdateGeometry();
			UpdateMaterial();
		}
	}

	public int GetSpriteIdByName(string name)
	{
		return collection == null ? -1 : collection.GetSpriteIdByName(name);
	}

	/// <summary>
	/// Bounds of the current sprite's vertices, scaled.
	/// </summary>
	public Bounds GetBounds()
	{
		Vector3[] pos = new Vector3[GetNumVertices()];
		SetPositions(pos, new Vector3[0], new Vector4[0]);
		if (pos.Length == 0)
			return new Bounds(Vector3.zero, Vector3.zero);
		Vector3 min = pos[0];
		Vector3 max = pos[0];
		for (int i = 1; i < pos.Length; ++i)
		{
			min.x = pos[i].x < min.x ? pos[i].x : min.x;
			min.y = pos[i].y < min.y ? pos[i].y : min.y;
			min.z = pos[i].z < min.z ? pos[i].z : min.z;
			max.x = pos[i].x > max.x ? pos[i].x : max.x;
			max.y = pos[i].y > max.y ? pos[i].y : max.y;
			max.z = pos[i].z > max.z ? pos[i].z : max.z;
		}
		return new Bounds((min + max) / 2.0f, max - min);
	}

	public int GetNumVertices()
	{
		tk2dSpriteDefinition def = CurrentDefinition();
		return (def == null || def.positions == null) ? 0 : def.positions.Length;
	}

	/// <summary>
	/// The definitions carry no collider shape, so no collider is made.
	/// </summary>
	protected void CreateCollider()
	{
	}

	/// <summary>
	/// Writes the current sprite's vertex positions, scaled, into positions. The definitions carry no
	/// normals or tangents, so those arrays are left as they are.
	/// </summary>
	protected void SetPositions(Vector3[] positions, Vector3[] normals, Vector4[] tangents)
	{
		tk2dSpriteDefinition def = CurrentDefinition();
		if (def == null || def.positions == null)
			return;
		for (int i = 0; i < positions.Length && i < def.positions.Length; ++i)
			positions[i] = Vector3.Scale(def.positions[i], _scale);
	}

	/// <summary>
	/// The definition the sprite id points at; null without a collection or with an id out of range.
	/// </summary>
	internal tk2dSpriteDefinition CurrentDefinition()
	{
		if (collection == null || _spriteId < 0 || _spriteId >= collection.Count)
			return null;
		return collection.spriteDefinitions[_spriteId];
	}

	public abstract void Build();
	protected abstract void UpdateGeometry();
	protected abstract void UpdateColors();
	protected abstract void UpdateVertices();
	protected abstract void UpdateMaterial();
	protected abstract int GetCurrentVertexCount();
}
