// Stand-in for the game, its sprite library (Futile), Unity and BepInEx: only what the plugin and the start use.
using System.Text.Json;
using UnityEngine;

public class RainWorld
{
	public void OnModsInit() { }
}

public class RainWorldGame
{
	int lastID;
	public int GetNewID() => ++lastID;
}

public class World
{
	public Room room;
}

public class Room
{
	public World world;
	public RainWorldGame game = new();

	public Room() => world = new() { room = this };

	public void AddObject(PhysicalObject obj)
	{
		obj.room = this;
		Console.WriteLine($"{obj.GetType().Name} appears at {obj.firstChunk.pos}");
	}

	public void PlaySound(SoundID soundId, Vector2 pos) => Console.WriteLine($"sound {soundId} at {pos}");
}

public enum SoundID { SS_AI_Talk_1, SS_AI_Talk_2 }

public class RoomCamera
{
	public class SpriteLeaser
	{
		public FSprite[] sprites;
	}
}

public struct RoomPalette
{
	public Color blackColor;
}

public class BodyChunk
{
	public Vector2 pos, lastPos;
}

public class Weapon { }

public class Creature
{
	public class Grasp { }
}

public class AbstractPhysicalObject(World world, AbstractPhysicalObject.AbstractObjectType type, PhysicalObject realizedObject, Vector2 pos, int ID)
{
	public enum AbstractObjectType { DangleFruit, SSOracleSwarmer }

	public PhysicalObject realizedObject = realizedObject;
	public Vector2 pos = pos;

	public void RealizeInRoom()
	{
		realizedObject = type == AbstractObjectType.DangleFruit ? new DangleFruit(this) : new SSOracleSwarmer(this);
		world.room.AddObject(realizedObject);
	}
}

public class PhysicalObject(AbstractPhysicalObject abstractPhysicalObject)
{
	public AbstractPhysicalObject abstractPhysicalObject = abstractPhysicalObject;
	public Room room;
	public BodyChunk firstChunk = new() { pos = abstractPhysicalObject.pos, lastPos = abstractPhysicalObject.pos };
	public float gravity = 0.9f;
}

public class SSOracleSwarmer(AbstractPhysicalObject abstractPhysicalObject) : PhysicalObject(abstractPhysicalObject);

public class DangleFruit(AbstractPhysicalObject abstractPhysicalObject) : PhysicalObject(abstractPhysicalObject)
{
	public int bites = 3;
	public Color color;
	public float darkness;

	public int FoodPoints => 1;

	/// <summary>
	/// The drawing methods are empty here, so sprites stays null unless a hook fills it. The game's
	/// fruit builds and draws its own sprites.
	/// </summary>
	public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) { }
	public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) { }
	public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette) { }
	public void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, object newContainer) { }
	public void HitByWeapon(Weapon weapon) { }
	public void BitByPlayer(Creature.Grasp grasp, bool eu) => bites--;

	public class Stalk
	{
		public DangleFruit fruit;
		public Vector2 stuckPos;
		public Vector2[,] segs;

		public void InitiateSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam) { }
		public void DrawSprites(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos) { }
		public void ApplyPalette(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette) { }
		public void AddToContainer(RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, object newContainer) { }
	}
}

public static class Futile
{
	public static FAtlasManager atlasManager = new();
}

public class FAtlasManager
{
	public string folder;
	readonly HashSet<string> elements = [];

	public FAtlas LoadAtlas(string path)
	{
		foreach (var frame in JsonDocument.Parse(File.ReadAllText($"{folder}/{path}.txt")).RootElement.GetProperty("frames").EnumerateObject())
			elements.Add(Path.GetFileNameWithoutExtension(frame.Name));
		return new FAtlas();
	}

	/// <summary>
	/// This returns the name itself and throws KeyNotFoundException for a name no loaded atlas has.
	/// Futile returns an FAtlasElement instead.
	/// </summary>
	public string GetElementWithName(string name) => elements.Contains(name) ? name : throw new KeyNotFoundException($"No loaded atlas has the element {name}");
}

public class FAtlas { }

public class FSprite
{
	public string element;
	public Color color;
	public float scale = 1;

	protected FSprite() { }

	public FSprite(string elementName, bool quadType) => element = Futile.atlasManager.GetElementWithName(elementName);
}

public class TriangleMesh : FSprite
{
	public Vector2[] vertices;

	/// <summary>
	/// This ignores pointyTip and customColor and builds no triangles, only segments * 4 vertices
	/// (8 for 2 segments). The game's mesh uses both flags and sets up its triangles.
	/// </summary>
	public static TriangleMesh MakeLongMesh(int segments, bool pointyTip, bool customColor) => new() { vertices = new Vector2[segments * 4] };

	public void MoveVertice(int index, Vector2 pos) => vertices[index] = pos;
}

namespace RWCustom
{
	public static class Custom
	{
		public static Vector2 PerpendicularVector(Vector2 v) => new Vector2(-v.y, v.x).normalized;
		public static int IntClamp(int value, int min, int max) => Math.Clamp(value, min, max);
	}
}

namespace BepInEx
{
	public class BaseUnityPlugin { }

	public class BepInPlugin(string GUID, string Name, string Version) : Attribute;
}

namespace UnityEngine
{
	public struct Vector2(float x, float y)
	{
		public float x = x, y = y;

		/// <summary>
		/// A zero vector gives NaN here, unlike Unity, which returns a zero vector.
		/// </summary>
		public Vector2 normalized => this * (1 / MathF.Sqrt(x * x + y * y));

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => new(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t));
		public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
		public override string ToString() => $"({x}, {y})";
	}

	public struct Color(float r, float g, float b)
	{
		public float r = r, g = g, b = b;

		public static Color white => new(1, 1, 1);

		public static Color Lerp(Color a, Color b, float t) => new(Mathf.Lerp(a.r, b.r, t), Mathf.Lerp(a.g, b.g, t), Mathf.Lerp(a.b, b.b, t));
		public override string ToString() => $"RGB({r}, {g}, {b})";
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
		public static float Floor(float f) => MathF.Floor(f);
	}
}
