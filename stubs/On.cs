// Stand-in for the generated On hook events: adding a hook detours the game's method through MonoMod's Hook.
using MonoMod.RuntimeDetour;
using UnityEngine;

namespace On
{
	public class RainWorld
	{
		public delegate void orig_OnModsInit(global::RainWorld self);
		public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
		/// <summary>
		/// Removing a hook does nothing in these stubs, unlike the generated On events, whose
		/// remove undoes that hook's detour.
		/// </summary>
		public static event hook_OnModsInit OnModsInit { add => new Hook(typeof(global::RainWorld).GetMethod(nameof(OnModsInit)), value); remove { } }
	}

	// The drawing hooks that the fruit and its stalk both have.
	public class Drawable<T>
	{
		public delegate void orig_InitiateSprites(T self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam);
		public delegate void orig_DrawSprites(T self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, float timeStacker, Vector2 camPos);
		public delegate void orig_ApplyPalette(T self, RoomCamera.SpriteLeaser sLeaser, RoomCamera rCam, RoomPalette palette);
		public static event Action<orig_InitiateSprites, T, RoomCamera.SpriteLeaser, RoomCamera> InitiateSprites { add => new Hook(typeof(T).GetMethod(nameof(InitiateSprites)), value); remove { } }
		public static event Action<orig_DrawSprites, T, RoomCamera.SpriteLeaser, RoomCamera, float, Vector2> DrawSprites { add => new Hook(typeof(T).GetMethod(nameof(DrawSprites)), value); remove { } }
		public static event Action<orig_ApplyPalette, T, RoomCamera.SpriteLeaser, RoomCamera, RoomPalette> ApplyPalette { add => new Hook(typeof(T).GetMethod(nameof(ApplyPalette)), value); remove { } }
	}

	public class DangleFruit : Drawable<global::DangleFruit>
	{
		public delegate void orig_ctor(global::DangleFruit self, AbstractPhysicalObject abstractPhysicalObject);
		public delegate void orig_BitByPlayer(global::DangleFruit self, Creature.Grasp grasp, bool eu);
		public delegate void orig_HitByWeapon(global::DangleFruit self, Weapon weapon);
		public static event Action<orig_ctor, global::DangleFruit, AbstractPhysicalObject> ctor { add => new Hook(typeof(global::DangleFruit).GetConstructors()[0], value); remove { } }
		public static event Action<orig_BitByPlayer, global::DangleFruit, Creature.Grasp, bool> BitByPlayer { add => new Hook(typeof(global::DangleFruit).GetMethod(nameof(BitByPlayer)), value); remove { } }
		public static event Action<orig_HitByWeapon, global::DangleFruit, Weapon> HitByWeapon { add => new Hook(typeof(global::DangleFruit).GetMethod(nameof(HitByWeapon)), value); remove { } }

		public class Stalk : Drawable<global::DangleFruit.Stalk> { }
	}
}
