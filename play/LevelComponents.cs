// The level's other components: the background prefab LevelInit instantiates at the spawnpoint
// (two parallaxing layers, a layer that lags the camera, a backdrop behind the spawnpoint, a
// scrolling texture and a hued sprite), and, under the level parent, what moves and turns (x -20
// to -32), a ground that destroys what touches it (by the crate, y -10), a bridge (x -50) and an
// effect that plays once and runs in real time.
using System.Linq;
using UnityEngine;
using static Play.Build;

namespace Play
{
	public static class LevelComponents
	{
		public static void Register()
		{
			Host.RegisterPrefab("Background", Background);
		}

		// ParallaxLayeredBackground takes Camera.main (the level's Camera; a prefab holds no scene
		// object) and follows it, its layers moving by their share of the camera's movement, and
		// scales with the camera's zoom.
		static GameObject Background()
		{
			GameObject go = Obj("Background"), parallax = Obj("Parallax", go);
			GameObject far = Obj("FarLayer", parallax), clouds = Obj("Clouds", parallax);
			Add<ParallaxingLayer>(far, l => { l.parallaxingAmount = new Vector2(-0.5f, -0.2f); l.xParallaxStyle = ParallaxingLayer.ParallaxStyle.positionOffset; });
			Textured<MeshRenderer>(clouds, "clouds");
			Add<ParallaxingLayer>(clouds, l => l.parallaxingAmount = new Vector2(0.05f, 0f));
			Add<ParallaxLayeredBackground>(parallax, b => { b.zOffset = 50f; b.layerObjects = new[] { far, clouds }; });
			Child<ParallaxMovement>(go, "Hills", m => { m.xAmount = 0.25f; m.yAmount = 0.5f; m.zOffset = 30f; });
			Child<CenterBackground>(go, "Backdrop", c => c.zOffset = 100f);
			GameObject stream = Obj("Stream", go);
			Textured<MeshRenderer>(stream, "stream");
			Add<AnimateMaterialOffset>(stream, a => { a.direction = new Vector2(0f, -1f); a.speed = new Vector2(0f, 0.5f); });
			// An orange sprite, turned to hue 200 when it wakes.
			Texture2D sun = new Texture2D(2, 2) { name = "sun" };
			sun.SetPixels(Enumerable.Repeat(new Color(1f, 0.5f, 0f, 1f), 4).ToArray());
			GameObject sunSprite = Obj("Sun", go);
			Add<SpriteRenderer>(sunSprite, r => r.sharedMaterial = new Material((Shader)null) { name = "sun", mainTexture = sun });
			Add<TextureHue>(sunSprite, h => { h.hue = 200; h.applyHue = true; });
			return go;
		}

		static void Textured<T>(GameObject go, string name) where T : Renderer
		{
			Add<T>(go, r => r.sharedMaterial = new Material((Shader)null) { name = name, mainTexture = new Texture2D(1, 1) { name = name } });
		}

		public static void Make(GameObject level)
		{
			At(Child<MoveObject>(level, "Mover", m => m.movingSpeed = new Vector3(1f, 0f, 0f)).gameObject, -20f, 5f);
			At(Child<RotateAroundAxis>(level, "Windmill", r => { r.rotateAxis = RotateAroundAxis.ROTATEAXIS.z; r.rotateSpeed = 1f; }).gameObject, -24f, 5f);
			GameObject gear = At(Obj("Gear", level), -28f, 5f);
			Add<Rigidbody>(gear, r => r.isKinematic = true);
			Add<RotateKinematic>(gear, r => r.rotateVelocity = new Vector3(0f, 0f, 30f));
			At(Child<ForceZPos>(level, "Pinned").gameObject, -32f, 5f);

			// Under the crate: what falls on the ground or into the pit is gone.
			Add<BoxCollider>(At(Child<DestroyGameObjectOnTouch>(level, "Abyss").gameObject, 62f, -10f));
			Add<BoxCollider>(At(Child<DestroyGameObjectOnTouch>(level, "AbyssTrigger").gameObject, 66f, -10f), c => c.isTrigger = true);

			// Five planks, each hinged to the one before (the first to the world); the inner joints
			// get the bridge's limits.
			GameObject bridge = At(Obj("RopeBridge", level), -50f, 0f);
			Rigidbody previous = null;
			for (int i = 1; i <= 5; i++)
			{
				GameObject plank = At(Obj("Plank" + i, bridge), 2f * (i - 1), 0f);
				Add<BoxCollider>(plank);
				Rigidbody body = Add<Rigidbody>(plank);
				Add<HingeJoint>(plank, j => { j.connectedBody = previous; j.axis = Vector3.forward; });
				Add<BridgePieceBehaviour>(plank);
				previous = body;
			}
			Add<BridgeBehaviour>(bridge, b => { b.breakForce = 500f; b.breakTorque = 50f; });

			// The effect an animation starts (its play flag set) and that runs on in real time.
			GameObject sparkles = At(Obj("Sparkles", level), 0f, 3f);
			Add<ParticleSystem>(sparkles);
			Add<PlayParticleSystemWrapper>(sparkles, w => w.play = true);
			Add<ParticleSystemIgnoreTimescale>(sparkles);
		}

		static GameObject At(GameObject go, float x, float y)
		{
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go;
		}
	}
}
