/*
 * Reworks the game's dangle fruit by hooking the fruit and its stalk. On the first mod
 * initialisation, the plugin registers every On hook, plus a reflection-built Hook that triples
 * the FoodPoints getter. Each fruit starts with five bites and gravity 2. It is drawn as two
 * scaled head sprites whose frame follows the bites left, and it is recoloured from the palette.
 * Being bitten or hit plays a sound chosen by bites, and a weapon hit also spawns an
 * SSOracleSwarmer. The stalk is redrawn as four offset, differently coloured strand meshes.
 */
using System.Reflection;
using BepInEx;
using UnityEngine;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;

namespace IteratorFruit;


[BepInPlugin(MOD_ID, "IteratorFruit", "0.1.0")]
class Plugin : BaseUnityPlugin
{
	const string MOD_ID = "Telnoro.IteratorFruit";
	public static FAtlas atlas;

	/// <summary>
	/// Instance members of any visibility, so the FoodPoints property is found whether or not it is
	/// public.
	/// </summary>
	BindingFlags propFlags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
	/// <summary>
	/// DangleFruit_FoodPoints_get must stay public and static, or GetMethod returns null for it.
	/// </summary>
	BindingFlags myMethodFlags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public;

	public void OnEnable()
	{
		On.RainWorld.OnModsInit += RainWorld_OnModsInit;
	}

	/// <summary>
	/// Keeps repeated OnModsInit calls from subscribing every handler again, which would make each
	/// handler run more than once per event.
	/// </summary>
	bool isLoaded;

	void RainWorld_OnModsInit(On.RainWorld.orig_OnModsInit orig, RainWorld self)
	{
		orig.Invoke(self);
		if (!isLoaded)
		{
			isLoaded = true;

			On.DangleFruit.DrawSprites += DangleFruit_DrawSprites;
			On.DangleFruit.ctor += DangleFruit_ctor;
			On.DangleFruit.InitiateSprites += DangleFruit_InitiateSprites;
			On.DangleFruit.ApplyPalette += DangleFruit_ApplyPalette;
			On.DangleFruit.BitByPlayer += DangleFruit_BitByPlayer;
			On.DangleFruit.HitByWeapon += DangleFruit_HitByWeapon;

			On.DangleFruit.Stalk.InitiateSprites += Stalk_InitiateSprites;
			On.DangleFruit.Stalk.ApplyPalette += Stalk_ApplyPalette;
			On.DangleFruit.Stalk.DrawSprites += Stalk_DrawSprites;
			// Detours the FoodPoints getter to DangleFruit_FoodPoints_get; orig_FoodPoints must
			// match the getter's int(DangleFruit) shape.
			new Hook(typeof(DangleFruit).GetProperty("FoodPoints", propFlags).GetGetMethod(), typeof(Plugin).GetMethod("DangleFruit_FoodPoints_get", myMethodFlags));
		}
	}

	private void DangleFruit_HitByWeapon(On.DangleFruit.orig_HitByWeapon orig, DangleFruit self, Weapon weapon)
    {
		// The new object gets the fruit's abstract position and a fresh ID, and is realized
		// straight into the current room.
		AbstractPhysicalObject abstractPhysicalObject = new AbstractPhysicalObject(self.room.world, AbstractPhysicalObject.AbstractObjectType.SSOracleSwarmer, null, self.abstractPhysicalObject.pos, self.room.game.GetNewID());
		abstractPhysicalObject.RealizeInRoom();
		// bites is read before orig runs, so the sound reflects the count from before this hit:
		// Talk_2 only when no bites remain, Talk_1 otherwise.
		self.room.PlaySound(self.bites == 0 ? SoundID.SS_AI_Talk_2 : SoundID.SS_AI_Talk_1, self.firstChunk.pos);
		orig(self, weapon);

	}

	private void DangleFruit_BitByPlayer(On.DangleFruit.orig_BitByPlayer orig, DangleFruit self, Creature.Grasp grasp, bool eu)
    {
		// As with weapon hits, the sound is chosen from the bite count before orig handles this
		// bite.
		self.room.PlaySound(self.bites == 0 ? SoundID.SS_AI_Talk_2 : SoundID.SS_AI_Talk_1, self.firstChunk.pos);
		orig(self, grasp, eu);
	}

	#region Stalk Hooks
	public delegate int orig_FoodPoints(DangleFruit self);
	public delegate void orig_set_Gravity(PhysicalObject self, float value);
	/// <summary>
	/// Example: an original value of 1 is returned as 3.
	/// </summary>
	public static int DangleFruit_FoodPoints_get(orig_FoodPoints orig, DangleFruit self)
	{
		return orig(self) * 3;
	}

	/// <summary>
	/// Replaces the stalk drawing outright, since orig is never called; each segment becomes one
	/// quad in each of the four meshes.
	/// </summary>
	private void Stalk_DrawSprites(On.DangleFruit.Stalk.orig_DrawSprites orig, DangleFruit.Stalk self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
	{
		// Each quad starts where the previous one ended, beginning at the stalk's anchor point.
		Vector2 segmentStart = self.stuckPos;
		float startHalfWidth = 0.5f;
		for (int i = 0; i < self.segs.GetLength(0); i++)
		{
			float fraction = i / (float)(self.segs.GetLength(0) - 1);
			// Both ends are 0.5, so every strand is one unit wide along its whole length.
			float endHalfWidth = Mathf.Lerp(0.5f, 0.5f, fraction);
			Vector2 segmentEnd = Vector2.Lerp(self.segs[i, 1], self.segs[i, 0], timeStacker);
			// While a fruit hangs on the stalk, the last segment ends at the fruit's interpolated
			// position, so the strand meets the fruit.
			if (i == self.segs.GetLength(0) - 1 && self.fruit != null)
			{
				segmentEnd = Vector2.Lerp(self.fruit.firstChunk.lastPos, self.fruit.firstChunk.pos, timeStacker);
			}
			Vector2 direction = (segmentStart - segmentEnd).normalized;
			Vector2 perpendicular = RWCustom.Custom.PerpendicularVector(direction);
			// Snaps to the pixel centre, e.g. (10.7, 3.2) becomes (10.5, 3.5), after the direction
			// was taken from the unsnapped point; this becomes the next start.
			segmentEnd = new Vector2(Mathf.Floor(segmentEnd.x) + 0.5f, Mathf.Floor(segmentEnd.y) + 0.5f);
			Vector2[] strandOffsets = new Vector2[]
			{
				new Vector2(0.1f, 2.5f),
				new Vector2(0.2f, 0f),
				new Vector2(1.3f, 0.5f),
				new Vector2(0.5f, 1f)
			};
			// strandOffsets has four entries, so this needs exactly the four sprites made in
			// Stalk_InitiateSprites.
			for (int j = 0; j < sLeaser.sprites.Length; j++)
			{
				// Segment i owns vertices 4i to 4i+3; for example, segment 2 moves vertices 8 to
				// 11.
				Vector2 strandOffset = strandOffsets[j];
				(sLeaser.sprites[j] as TriangleMesh).MoveVertice(i * 4, segmentStart - perpendicular * startHalfWidth - camPos + strandOffset);
				(sLeaser.sprites[j] as TriangleMesh).MoveVertice(i * 4 + 1, segmentStart + perpendicular * startHalfWidth - camPos + strandOffset);
				(sLeaser.sprites[j] as TriangleMesh).MoveVertice(i * 4 + 2, segmentEnd - perpendicular * endHalfWidth - camPos + strandOffset);
				(sLeaser.sprites[j] as TriangleMesh).MoveVertice(i * 4 + 3, segmentEnd + perpendicular * endHalfWidth - camPos + strandOffset);
			}
			segmentStart = segmentEnd;
		}
	}

	private void Stalk_ApplyPalette(On.DangleFruit.Stalk.orig_ApplyPalette orig, DangleFruit.Stalk self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
	{
		orig(self, sLeaser, rCam, palette);
		// One colour per strand, indexed like the sprites, so there must be four.
		Color[] strandColors = new Color[]
		{
			new Color(0f, 0f, 1f),
			new Color(1f, 0f, 0f),
			new Color(0.1f, 0.1f, 1f),
			new Color(1f, 0.1f, 0.1f)
		};
		for (int i = 0; i < sLeaser.sprites.Length; i++)
		{
			sLeaser.sprites[i].color = strandColors[i];
		}
	}

	private void Stalk_InitiateSprites(On.DangleFruit.Stalk.orig_InitiateSprites orig, DangleFruit.Stalk self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
	{
		orig(self, sLeaser, rCam);
		// Discards whatever orig stored and makes four long meshes with one segment per stalk
		// segment, then adds them to the default container.
		sLeaser.sprites = new FSprite[4];
		sLeaser.sprites[0] = TriangleMesh.MakeLongMesh(self.segs.GetLength(0), false, false);
		sLeaser.sprites[1] = TriangleMesh.MakeLongMesh(self.segs.GetLength(0), false, false);
		sLeaser.sprites[2] = TriangleMesh.MakeLongMesh(self.segs.GetLength(0), false, false);
		sLeaser.sprites[3] = TriangleMesh.MakeLongMesh(self.segs.GetLength(0), false, false);
		self.AddToContainer(sLeaser, rCam, null);
	}
	#endregion


    private void DangleFruit_ApplyPalette(On.DangleFruit.orig_ApplyPalette orig, DangleFruit self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette)
    {
        orig(self, sLeaser, rCam, palette);
        // Set after orig so it takes precedence: darkness 0 gives white, 1 the palette's black,
        // 0.5 halfway between.
        self.color = Color.Lerp(Color.white, palette.blackColor, self.darkness);
    }

    private void DangleFruit_InitiateSprites(On.DangleFruit.orig_InitiateSprites orig, DangleFruit self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam)
    {
		orig(self, sLeaser, rCam);
		// All three frames load on every call and atlas keeps the last; DrawSprites looks frames
		// up by name, not through this field.
		atlas = Futile.atlasManager.LoadAtlas("FPhead/FPhead01");
		atlas = Futile.atlasManager.LoadAtlas("FPhead/FPhead02");
		atlas = Futile.atlasManager.LoadAtlas("FPhead/FPhead03");

		// Both sprites start on the first frame at 80% scale.
		sLeaser.sprites = new FSprite[2];
		sLeaser.sprites[0] = new FSprite("FPhead01", true);
		sLeaser.sprites[1] = new FSprite("FPhead01", true);
		sLeaser.sprites[0].scale = .8f;
		sLeaser.sprites[1].scale = .8f;

		self.AddToContainer(sLeaser, rCam, null);
	}

    private void DangleFruit_DrawSprites(On.DangleFruit.orig_DrawSprites orig, DangleFruit self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos)
	{
		orig(self, sLeaser, rCam, timeStacker, camPos);

		for (int i = 0; i < 2; i++)
		{
			// bites 5 down to 2 show FPhead01, bites 1 shows FPhead02, bites 0 shows FPhead03.
			sLeaser.sprites[i].element = Futile.atlasManager.GetElementWithName("FPhead0" + (3 - RWCustom.Custom.IntClamp(self.bites, 0, 2)));
		}
	}

	private void DangleFruit_ctor(On.DangleFruit.orig_ctor orig, DangleFruit self, AbstractPhysicalObject abstractPhysicalObject)
    {
		orig(self, abstractPhysicalObject);
		// Assigned after orig so these values replace the ones orig set.
		self.bites = 5;
		self.gravity = 2;
	}
}
