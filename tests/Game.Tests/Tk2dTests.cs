using UnityEngine;
using Xunit;

// The quest select's stamina gauge through the tk2d stand-in (README, "Where each job's screen stops").
public class Tk2dTests
{
	static Vector3[] Quad(float w, float h)
	{
		return new Vector3[] {
			new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, -h / 2, 0),
			new Vector3(-w / 2, h / 2, 0), new Vector3(w / 2, h / 2, 0) };
	}

	static GameObject Child(GameObject root, string name)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = root.transform;
		return obj;
	}

	// ActionPointGage sizes its bar from the sprite that the name lookup picks, scales and moves it
	// as the value rises, and writes "now/max" and the signed change through tk2d text meshes.
	[Fact]
	public void ActionPointGageScalesBarAndWritesText()
	{
		EngineLoop.Reset();
		tk2dSpriteCollectionData collection = new GameObject("Atlas").AddComponent<tk2dSpriteCollectionData>();
		collection.spriteDefinitions = new tk2dSpriteDefinition[] {
			new tk2dSpriteDefinition { name = "icon", positions = Quad(10, 10) },
			new tk2dSpriteDefinition { name = "gauge", positions = Quad(200, 20) } };

		GameObject root = new GameObject("Layout");
		tk2dSprite bar = Child(root, "GageMain").AddComponent<tk2dSprite>();
		bar.SetSprite(collection, 0);
		bar.spriteId = bar.GetSpriteIdByName("gauge");
		Child(root, "GageUp").AddComponent<tk2dSprite>().SetSprite(collection, 1);
		tk2dTextMesh now = Child(root, "TextNow").AddComponent<tk2dTextMesh>();
		tk2dTextMesh diff = Child(root, "TextDiff").AddComponent<tk2dTextMesh>();

		ActionPointGage gage = root.AddComponent<ActionPointGage>();
		Assert.True(gage.SetUpH(root, "GageMain", "GageUp", "NoSub", "NoLight", "TextNow", "TextDiff"));
		gage.ValMax = 100;
		gage.Val = 50;
		Assert.Equal(0.5f, bar.scale.x, 3);
		Assert.Equal(-50f, bar.transform.localPosition.x, 3);
		Assert.Equal("50/100", now.text);

		gage.SetTgtVal(80, 0.1f);
		EngineLoop.RunFrames(10);
		Assert.Equal(0.8f, bar.scale.x, 3);
		Assert.Equal(-20f, bar.transform.localPosition.x, 3);
		Assert.Equal("80/100", now.text);
		Assert.Equal("+30", diff.text);
		Assert.True(diff.color.g > diff.color.r);
	}
}
