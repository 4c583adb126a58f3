// Stand-in for the game and its plugin loader: loads the plugins of the mod folder args[0] and plays one short scene.
using System.Reflection;
using BepInEx;
using UnityEngine;

Futile.atlasManager.folder = args[0];
// Only a public OnEnable is called, on an instance made with Activator. BepInEx adds the plugin as
// a Unity component, so Unity also runs Awake and Start and finds non-public ones.
foreach (var dll in Directory.GetFiles(Path.Combine(args[0], "plugins"), "*.dll"))
	foreach (var type in Assembly.LoadFrom(dll).GetTypes())
		if (type.IsDefined(typeof(BepInPlugin)))
			type.GetMethod("OnEnable").Invoke(Activator.CreateInstance(type), null);
new RainWorld().OnModsInit();
new RainWorld().OnModsInit();

var room = new Room();
var abstractFruit = new AbstractPhysicalObject(room.world, AbstractPhysicalObject.AbstractObjectType.DangleFruit, null, new(100, 200), room.game.GetNewID());
abstractFruit.RealizeInRoom();
var fruit = (DangleFruit)abstractFruit.realizedObject;
fruit.darkness = 0.5f;
var fruitSprites = new RoomCamera.SpriteLeaser();
fruit.InitiateSprites(fruitSprites, null);
fruit.ApplyPalette(fruitSprites, null, default);
Console.WriteLine($"fruit: {fruit.bites} bites, gravity {fruit.gravity}, {fruit.FoodPoints} food points, colour {fruit.color}");

var stalk = new DangleFruit.Stalk { fruit = fruit, stuckPos = new(100, 240), segs = new Vector2[,] { { new(100, 220), new(100, 220) }, { new(100, 205), new(100, 205) } } };
var strands = new RoomCamera.SpriteLeaser();
stalk.InitiateSprites(strands, null);
stalk.ApplyPalette(strands, null, default);
stalk.DrawSprites(strands, null, 1, default);
foreach (TriangleMesh strand in strands.sprites)
	Console.WriteLine($"stalk strand {strand.color}: {string.Join(" ", strand.vertices)}");
stalk.fruit = null;
stalk.DrawSprites(strands, null, 1, default);
Console.WriteLine($"stalk strand without its fruit: {string.Join(" ", ((TriangleMesh)strands.sprites[0]).vertices)}");

fruit.HitByWeapon(null);
while (true)
{
	fruit.DrawSprites(fruitSprites, null, 1, default);
	Console.WriteLine($"{fruit.bites} bites left: {fruitSprites.sprites.Length} sprites {fruitSprites.sprites[0].element} at scale {fruitSprites.sprites[0].scale}");
	if (fruit.bites == 0)
		break;
	fruit.BitByPlayer(null, false);
}
fruit.HitByWeapon(null);
