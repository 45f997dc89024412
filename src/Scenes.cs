// The game's two scenes, "Title" and "Stage", built in code as the editor's scene files would hold them: the
// objects, their components and the fields set on them. Art and sound are blank placeholders named after
// their fields; the stage maps are the text files in Assets/Maps, copied beside the program.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
    public static void Title()
    {
        var title = new GameObject("Title");
        title.AddComponent<AudioSource>();
        Fill(title.AddComponent<titleControl>());
    }

    // The cannon stands south of the block field (z -120 to 120) and faces north: a level shot lands in it.
    public static void Stage()
    {
        var control = new GameObject("Control");
        control.AddComponent<AudioSource>();
        var stage = control.AddComponent<stageControl>();
        Fill(stage);
        stage.stageCenter = new GameObject("stageCenter");
        var field = Place(Solid(new GameObject("Field"), 1000, 10, 1000), null, 0, -10, 0);
        field.tag = "Field";

        stage.playerCenter = Place(new GameObject("playerCenter"), null, 0, 5, -170);
        var pig = stage.player = Solid(Place(new GameObject("player"), stage.playerCenter, 0, 0, 0), 4, 4, 4);
        pig.tag = "Player";
        pig.AddComponent<AudioSource>();
        pig.AddComponent<Animation>();
        Body(pig).isKinematic = true;
        Fill(pig.AddComponent<stagePlayer>());
        stage.playerCamera = View(Place(new GameObject("playerCamera"), pig, 0, 6, -20), 10, 0, true);
        stage.cannonCannon = Place(new GameObject("cannonCannon"), stage.playerCenter, 0, 0, 0);
        stage.cannonCannon.AddComponent<Renderer>();
        stage.cannonDodai = Place(new GameObject("cannonDodai"), stage.playerCenter, 0, -3, 0);
        stage.cannonDodai.AddComponent<Animation>();
        stage.pigAngle = Place(new GameObject("pigAngle"), pig, 0, 0, 0);
        stage.pigAngle.AddComponent<Animation>();
        stage.playerParticle = Place(new GameObject("playerParticle"), pig, 0, 0, 0);
        stage.playerParticle.AddComponent<ParticleEmitter>();
        stage.playerShadow = new GameObject("playerShadow");
        stage.sideCamera = View(Place(new GameObject("sideCamera"), null, 300, 60, 0), 10, -90, false);
        stage.skyCamera = View(Place(new GameObject("skyCamera"), null, 0, 600, 0), 90, 0, false);

        stage.blockPrefab01 = Engine.Prefab(Solid(new GameObject("block01"), 10, 10, 10));
        stage.blockPrefab02 = Engine.Prefab(Solid(new GameObject("block02"), 10, 10, 10));
        stage.blockPrefab03 = Engine.Prefab(Solid(new GameObject("block03"), 10, 10, 10));
        stage.blockPrefab04 = Engine.Prefab(Solid(new GameObject("block04"), 10, 10, 10));
        stage.lightPrefab05 = Engine.Prefab(Solid(new GameObject("light"), 2, 10, 2));
        stage.treePrefab08 = Engine.Prefab(Solid(new GameObject("tree"), 6, 30, 6));
        var particles = new[] { Engine.Prefab(new GameObject("walfParticle")), Engine.Prefab(new GameObject("bombParticle")) };
        // a bomb's box is 6 wide: its blast, 5 times that, reaches the bombs in the cells beside it
        stage.bombPrefab06 = Enemy(Engine.Prefab(Solid(new GameObject("bomb"), 1, 1, 1)), "Bomb", particles);
        stage.bombPrefab06.transform.localScale = new Vector3(6, 6, 6);
        stage.coinPrefab07 = Engine.Prefab(Solid(new GameObject("coin"), 6, 6, 6));
        stage.coinPrefab07.tag = "Coin";
        stage.coinPrefab07.GetComponent<BoxCollider>().isTrigger = true;
        // a wolf's box stands on the block below its cell
        stage.walfPrefab09 = Enemy(Engine.Prefab(Solid(new GameObject("wolf"), 6, 14, 6)), "Enemy", particles);
        stage.walfPrefab09.AddComponent<Animation>();
        Body(stage.walfPrefab09);
        Body(stage.cannonParticle = Engine.Prefab(new GameObject("cannonParticle")));
        stage.messagePrefab = Engine.Prefab(new GameObject("message"));
        stage.messagePrefab.AddComponent<stageMessage>();
        stage.messagePrefab.AddComponent<GUIText>();
    }

    // Sets each placeholder field of a script: textures, sounds, materials, styles, GUI textures, maps.
    static void Fill(MonoBehaviour script)
    {
        foreach (var field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            string name = field.Name;
            object value = null;
            bool fullScreen = name.Contains("Image");
            if (field.FieldType == typeof(Texture2D)) value = new Texture2D(fullScreen ? 960 : 80, fullScreen ? 640 : 80) { name = name };
            else if (field.FieldType == typeof(AudioClip)) value = new AudioClip { name = name };
            else if (field.FieldType == typeof(Material)) value = new Material { name = name };
            else if (field.FieldType == typeof(GUIStyle)) value = new GUIStyle();
            else if (field.FieldType == typeof(GUITexture)) value = new GameObject(name).AddComponent<GUITexture>();
            else if (field.FieldType == typeof(TextAsset))
                value = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Maps", "stage" + name.Substring(6) + ".csv")));
            if (value != null) field.SetValue(script, value);
        }
    }

    static GameObject Place(GameObject obj, GameObject parent, float x, float y, float z)
    {
        if (parent != null) obj.transform.parent = parent.transform;
        obj.transform.localPosition = new Vector3(x, y, z);
        return obj;
    }

    static GameObject Solid(GameObject obj, float x, float y, float z)
    {
        obj.AddComponent<BoxCollider>().size = new Vector3(x, y, z);
        return obj;
    }

    // A pig's mass of 10 makes a level shot fly about 250 before it lands.
    static Rigidbody Body(GameObject obj)
    {
        var body = obj.AddComponent<Rigidbody>();
        body.mass = 10;
        return body;
    }

    static Camera View(GameObject obj, float pitch, float yaw, bool enabled)
    {
        obj.transform.localRotation = Quaternion.Euler(pitch, yaw, 0);
        var camera = obj.AddComponent<Camera>();
        camera.enabled = enabled;
        return camera;
    }

    static GameObject Enemy(GameObject obj, string tag, GameObject[] particles)
    {
        obj.tag = tag;
        obj.AddComponent<AudioSource>();
        var enemy = obj.AddComponent<stageEnemy>();
        Fill(enemy);
        enemy.walfParticle = particles[0];
        enemy.bombParticle = particles[1];
        return obj;
    }
}
