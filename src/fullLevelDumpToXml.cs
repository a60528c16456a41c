/*
 * Steps through build scenes by index. For each scene that holds a GameManager, it reopens that
 * level in level_scene and saves PNG images of it under the data path's Screenshots/Resources
 * folder. Update runs a state machine spread over frames: it loads the build index, then reads the
 * level name and loads level_scene, then waits about two seconds and captures. TakeScreenshot
 * renders the level camera, and TakeConstructionShot renders only the pieces it moves onto layer
 * 8. The takeShot flag asks for one construction shot of the current scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class fullLevelDumpToXml : MonoBehaviour {

    /// <summary>
    /// Build indices run from fromIndex inclusive to toIndex exclusive: 0 and 2 visit indices 0 and
    /// 1.
    /// </summary>
    public int fromIndex;
    public int toIndex = 2;
    private int index;

    void Start() {
        // Keeps this object through the LoadLevel calls below, so index and the state flags
        // survive each scene change.
        DontDestroyOnLoad (gameObject);
        index = fromIndex;
    }

    public bool takeScreenshot;
    bool updatingScene;
    bool makingScreenshot;
    public bool takeShot;
    public bool takeConstuctionShot = true;
    public Camera cam;

    /// <summary>
    /// Each state branch returns, so only one step runs per frame and each search for GameManager
    /// comes a frame after the load before it. If a build-index scene has no GameManager, no
    /// level_scene is loaded and the next index follows on a later frame.
    /// </summary>
    void Update() {
        if (makingScreenshot) {
            // Counts down by frame time from 2 seconds: at 60 frames per second the capture comes
            // about 120 frames after level_scene was requested.
            if (waitForShot <= 0) {
                Object[] objs = GameObject.FindSceneObjectsOfType (typeof(GameManager));
                if (objs.Length > 0) {
                    GameManager gm = (objs [0] as GameManager);
                    if (takeScreenshot) {
                        TakeScreenshot (gm);
                    }
                    if (takeConstuctionShot) {
                        TakeConstructionShot (gm);
                    }
                    waitForShot = 2f;
                }
            } else {
                waitForShot -= Time.deltaTime;
                return;
            }
            makingScreenshot = false;
            return;
        } else if (updatingScene) {
            Object[] objs = GameObject.FindSceneObjectsOfType (typeof(GameManager));
            if (objs.Length > 0) {
                GameManager gm = (objs [0] as GameManager);

                GameEvents.SetData ("levelNameToLoad", gm.levelName);
                Application.LoadLevel ("level_scene");
                makingScreenshot = true;
            }

            updatingScene = false;
            return;
        } else if (index < toIndex) {
            Application.LoadLevel (index);
            index++;
            updatingScene = true;
        }

        // Reached only on frames where no capture or scene step is pending. The flag clears after
        // one attempt whether or not a GameManager was found.
        if (takeShot) {
            Object[] objs = GameObject.FindSceneObjectsOfType (typeof(GameManager));
            if (objs.Length > 0) {
                GameManager gm = (objs [0] as GameManager);
                if (takeConstuctionShot) {
                    TakeConstructionShot (gm);
                }
            }
            takeShot = false;
        }
    }

    float waitForShot = 2f;



    void TakeScreenshot(GameManager gm) {
        gm.UICamera.enabled = false;
        Camera Cam = gm.cam;
        Cam.clearFlags = CameraClearFlags.SolidColor;
        Cam.backgroundColor = new Color (0f, 0, 0, 0f);
        int x = 200;
        int y = 200;

        var RenderTexture = new RenderTexture(x, y, 24);
        // Stays active until after ReadPixels, which copies from the active render texture rather
        // than from the camera.
        RenderTexture.active = RenderTexture;
        Cam.targetTexture = RenderTexture;
        Cam.Render();
        Cam.targetTexture = null;
        Texture2D image = new Texture2D(x, y, TextureFormat.ARGB32, false);
        image.ReadPixels (new Rect(0, 0, x, y), 0, 0, true);
        image.Apply();
        byte[] pngShot = image.EncodeToPNG();
        RenderTexture.active = null;
        Destroy (RenderTexture);
        Destroy (image);

        // The name holds only the data path and level name, so a rerun overwrites the file; the
        // folder must already exist or WriteAllBytes throws.
        string filename = string.Format("{0}/Screenshots/Resources/" + gm.levelName + ".png", Application.dataPath, x, y, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
        File.WriteAllBytes (filename, pngShot);
        Debug.Log(string.Format("Took screenshot to: {0}", filename));
    }

    void TakeConstructionShot(GameManager gm) {
        gm.UICamera.enabled = false;

        // Created once and kept in cam, so later levels reuse the same camera.
        if (cam == null) {
            var newCam = new GameObject ();
            cam = newCam.AddComponent<Camera>();
            cam.gameObject.name = "ConstructionCam";
        }

        cam.transform.position = gm.cam.transform.position;
        cam.transform.rotation = gm.cam.transform.rotation;
        cam.fieldOfView = gm.cam.fieldOfView;
        // Only layer 8 is drawn, which is why the loops below move each captured piece onto that
        // layer.
        cam.cullingMask = 1 << 8;
        cam.depth = 2f;

        float minX = float.MaxValue;
        float minY = float.MaxValue;
        float maxX = float.MinValue;
        float maxY = float.MinValue;

        List<GameObject> objects = new List<GameObject> ();

        // The bounds use only node and wall pivot positions; helper children moved onto layer 8
        // further down do not widen them.
        foreach(Stick s in gm.sticks) {
            s.sprite.gameObject.layer = 8;
            if (s.node1 != null) {
                minX = Mathf.Min (s.node1.transform.position.x, minX);
                minY = Mathf.Min (s.node1.transform.position.y, minY);
                maxX = Mathf.Max (s.node1.transform.position.x, maxX);
                maxY = Mathf.Max (s.node1.transform.position.y, maxY);
                foreach(Transform t in s.node1.transform) {
                    t.gameObject.layer = 8;
                }
            }
            if (s.node2 != null) {
                minX = Mathf.Min (s.node2.transform.position.x, minX);
                minY = Mathf.Min (s.node2.transform.position.y, minY);
                maxX = Mathf.Max (s.node2.transform.position.x, maxX);
                maxY = Mathf.Max (s.node2.transform.position.y, maxY);
                foreach(Transform t in s.node2.transform) {
                    t.gameObject.layer = 8;
                }
            }
            if (s.node1 != null) objects.Add (s.node1.gameObject);
            if (s.node2 != null) objects.Add (s.node2.gameObject);
        }

        Object[] walls = GameObject.FindSceneObjectsOfType (typeof(WallBlock));
        foreach (Object wall in walls) {
            var b = wall as WallBlock;
            b.gameObject.layer = 8;
            minX = Mathf.Min (b.transform.position.x, minX);
            minY = Mathf.Min (b.transform.position.y, minY);
            maxX = Mathf.Max (b.transform.position.x, maxX);
            maxY = Mathf.Max (b.transform.position.y, maxY);

            foreach(Transform t in b.transform) {
                t.gameObject.layer = 8;
            }

            objects.Add (b.gameObject);
        }

        // Results of FindSceneObjectsOfType are components, so each holder is the component's
        // GameObject.
        Object[] sceneObjectsHolder = GameObject.FindSceneObjectsOfType (typeof(SceneObjects));
        foreach (Object so in sceneObjectsHolder) {
            var holder = (so as SceneObjects).gameObject;
            // Holders carrying a HelperGuy are skipped, and for the rest only direct children
            // change layer, not the holder itself.
            if (holder != null && holder.GetComponent<HelperGuy> () == null) {
                foreach(Transform helper in holder.transform) {
                    helper.gameObject.layer = 8;
                }
            }

        }

        // Its z is the depth the camera looks toward; this needs at least one stick in gm.sticks.
        Transform container = gm.sticks [0].transform.parent;

        // The camera faces the middle of the bounds: minX 0 and maxX 10 give x = 5.
        cam.transform.position = new Vector3((minX + maxX) / 2, (minY + maxY) / 2, cam.transform.position.z);

        // The target shares the camera's new x and y, so LookAt turns it to face straight along z
        // toward the container's depth.
        cam.transform.LookAt (new Vector3((minX + maxX) / 2, (minY + maxY) / 2, container.position.z));

        int x = 256;
        int y = 256;

        float camFov = this.cam.fov;

        var RenderTexture = new RenderTexture(x, y, 24);
        RenderTexture.active = RenderTexture;
        cam.targetTexture = RenderTexture;
        cam.Render();
        cam.targetTexture = null;
        cam.fov = camFov;
        // Created with mipmaps, so Apply after ReadPixels uploads the pixels and rebuilds the mip
        // levels.
        Texture2D image = new Texture2D(x, y, TextureFormat.ARGB32, true);
        Rect rect = new Rect (0, 0, x, y);
        image.ReadPixels (rect, 0, 0, false);
        image.Apply();
        byte[] pngShot = image.EncodeToPNG();
        RenderTexture.active = null;
        Destroy (RenderTexture);
        Destroy (image);

        string filename = string.Format("{0}/Screenshots/Resources/Construction_" + gm.levelName + ".png", Application.dataPath, x, y, System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
        File.WriteAllBytes (filename, pngShot);
        Debug.Log(string.Format("Took construction shot to: {0}", filename));

    }

}
