// The start: it plays the host's part for a level. On sceneLoaded it builds the level's objects
// and wires the scripts' fields, as the level's scene would; then it feeds the scripts the host
// events read from standard input, one a line, and prints a status line after each.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the objects that Build made for the loaded level, so that Status and the tests can reach
/// them; each level load replaces them.
/// </summary>
public static class Program
{
    public static controlScript control;
    public static DriveScript drive;
    public static attachTrailer hitch;
    public static Camera mainCamera;
    public static Sprite reverseSprite;
    public static Image transmission;
    /// <summary>
    /// Status reports the first of these names that the HUD's Animation says is playing; the stub
    /// counts only the last name played, so at most one matches, and when none matches the field is
    /// left empty.
    /// </summary>
    static readonly string[] hudAnimations = { "textDown", "textUp", "pauseUpAnimation", "pauseDownAnimation", "doneUpAnimation", "failedUpAnimation" };

    public static void Main(string[] args)
    {
        // With no argument the run starts on level1.
        Load(args.Length > 0 ? args[0] : "level1");
        Console.WriteLine(Status());
        // Reads until standard input ends, when ReadLine gives null.
        for (string line; (line = Console.ReadLine()) != null;)
            Console.WriteLine(Handle(line));
    }

    public static void Load(string level)
    {
        // The scene list is set and Build is hooked only on the first load, because the tests call
        // Load many times and a second subscription would build every object twice. The list puts
        // intro at index 0, mainMenu at 1 and level1 to level15 at 2 to 16.
        if (SceneManager.scenesInBuild.Length == 0)
        {
            SceneManager.scenesInBuild = new[] { "intro", "mainMenu" }.Concat(Enumerable.Range(1, 15).Select(n => "level" + n)).ToArray();
            SceneManager.sceneLoaded += Build;
        }
        // What the settings screen would have saved.
        PlayerPrefs.SetFloat("steeringSpeedValue", 50);
        // The preferences are set before LoadScene, which clears and rebuilds the scene within the
        // call, so they are in place before any script's Start runs.
        PlayerPrefs.SetFloat("steeringReturnValue", 20);
        SceneManager.LoadScene(level);
    }

    public static string Handle(string line)
    {
        // An empty line gives no words, so word[0] throws IndexOutOfRangeException and the line is
        // answered as unreadable.
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Scripts built by an earlier event, such as a scene load, get their Start before this
        // event reaches them.
        FrameLoop.StartNew();
        try
        {
            switch (word[0])
            {
                case "touch":
                    // One finger at the given point replaces any earlier touch and stays held
                    // through later waits until "lift"; for example "touch 340 200" holds 140
                    // units right of the wheel's centre.
                    Input.touches = new[] { new Touch { position = new Vector2(float.Parse(word[1]), float.Parse(word[2])) } };
                    break;
                case "lift":
                    Input.touches = new Touch[0];
                    break;
                case "press":
                    // The word names the method to send to the HUD's scripts, for example "press
                    // gasPedalDown".
                    Find("HUD").SendMessage(word[1]);
                    break;
                case "enter":
                    // "enter parkingSpace trigger1" calls OnTriggerEnter on parkingSpace's scripts
                    // with trigger1's Collider.
                    Find(word[1]).SendMessage("OnTriggerEnter", Find(word[2]).GetComponent<Collider>());
                    break;
                case "exit":
                    Find(word[1]).SendMessage("OnTriggerExit", Find(word[2]).GetComponent<Collider>());
                    break;
                case "hit":
                    // The Collision carries only the other object.
                    Find(word[1]).SendMessage("OnCollisionEnter", new Collision { gameObject = Find(word[2]) });
                    break;
                case "wait":
                    // FrameLoop.Run rounds seconds / 0.02 to whole frames: "wait 1" runs 50
                    // frames, and "wait 0.01" gives exactly 0.5, which Math.Round takes to 0, so
                    // no frame runs.
                    FrameLoop.Run(float.Parse(word[1]));
                    break;
                default:
                    throw new FormatException();
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            // No status line follows an unreadable event.
            return "can't read: " + line;
        }
        return Status();
    }

    /// <summary>
    /// A missing object throws FormatException, so a wrong name is reported as an unreadable line.
    /// </summary>
    static GameObject Find(string name) => GameObject.Find(name) ?? throw new FormatException();

    public static string Status()
    {
        // Scenes without a HUD, such as the menus, stop at these fields.
        string status = "scene=" + SceneManager.GetActiveScene().name + " time=" + Time.timeSinceLevelLoad.ToString("0.00") + " timeScale=" + Time.timeScale + " audioPaused=" + AudioListener.pause;
        GameObject hud = GameObject.Find("HUD");
        if (hud == null)
            return status;
        // GetComponent gives null once the cameraRotation has been destroyed, as happens when
        // parking finishes, and the status then says "gone".
        cameraRotation camera = mainCamera.GetComponent<cameraRotation>();
        // The gear is compared by reference with the reverse sprite that Build handed to
        // controlScript. nextUnlocked is 0 until the next level's key is set; on level15 the key
        // is "mainMenu".
        return status + " hud=" + hudAnimations.FirstOrDefault(hud.GetComponent<Animation>().IsPlaying)
            + " steering=" + drive.steeringInput.ToString("0.00") + " frontSteer=" + drive.truckFl.steerAngle.ToString("0.0")
            + " gas=" + drive.gasInput + " motor=" + drive.truckRl.motorTorque + " brake=" + drive.truckFl.brakeTorque
            + " gear=" + (transmission.sprite == reverseSprite ? "reverse" : "forward")
            + " trailer=" + hitch.isAttached + " camera=" + (camera == null ? "gone" : camera.distance.ToString())
            + " timeText=\"" + control.timeText.text + "\" nextUnlocked=" + PlayerPrefs.GetInt(control.parkingScript.nextLevelName)
            + " timesFailed=" + GameVars.timesFailed;
    }

    /// <summary>
    /// The GameObject constructor adds the object to FrameLoop's list. A null parent leaves it at
    /// the root.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, string tag = "Untagged")
    {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.parent = parent?.transform;
        return o;
    }

    // Builds a level's objects as its scene would; other scenes (the menus) are not in this source.
    static void Build(Scene scene, LoadSceneMode mode)
    {
        // Menu scenes get no objects.
        if (!scene.name.StartsWith("level"))
            return;
        // "level12" gives Substring(5) = "12", so level is 12.
        int level = int.Parse(scene.name.Substring(5));

        GameObject hud = Make("HUD");
        // No art supplies the clip, so its length is set here to 1 second.
        hud.AddComponent<Animation>().clip = new AnimationClip { length = 1 };
        control = hud.AddComponent<controlScript>();
        // The four buttons are HUD children tagged controlButton, which lets the tests find all of
        // them by tag.
        foreach (string button in new[] { "btn_transmission", "btn_gas", "btn_brake", "btn_pause" })
            Make(button, hud, "controlButton").AddComponent<Button>();
        transmission = GameObject.Find("btn_transmission").AddComponent<Image>();
        // A new Sprite that is not reverseSprite, so the status starts at forward.
        transmission.sprite = new Sprite();

        mainCamera = Make("mainCamera").AddComponent<Camera>();
        cameraRotation follow = mainCamera.gameObject.AddComponent<cameraRotation>();

        // The steering wheel sits on screen at (200, 200) with a radius of 150.
        GameObject wheelCamera = Make("wheelCamera");
        // The wheel camera sits at the origin and casts each screen point (x, y) straight along
        // +z. That ray hits this sphere, centred at z 200, when the point lies within 150 of (200,
        // 200); "touch 340 200" is 140 away and so hits.
        GameObject wheel = Make("steeringWheel");
        wheel.transform.position = new Vector3(200, 200, 200);
        wheel.AddComponent<SphereCollider>().radius = 150;
        TouchSteering steering = wheel.AddComponent<TouchSteering>();
        steering.camToUse = wheelCamera.AddComponent<Camera>();

        GameObject truck = Make("truck");
        truck.AddComponent<Rigidbody>();
        GameObject massMarker = Make("centerOfMass", truck);
        // The tests check that the Rigidbody's centre of mass equals this local position.
        massMarker.transform.localPosition = new Vector3(0, -0.5f, 0.4f);
        truck.AddComponent<setMass>().centerOfMass = massMarker.transform;
        drive = truck.AddComponent<DriveScript>();
        steering.vehicleScript = drive;
        // "Fr" gives a collider object "Frc" and a mesh object "FrMesh" whose alignment script
        // follows that collider.
        WheelCollider TruckWheel(string name)
        {
            WheelCollider collider = Make(name + "c", truck).AddComponent<WheelCollider>();
            Make(name + "Mesh", truck).AddComponent<WheelAlignmentScript>().CorrespondingCollider = collider;
            return collider;
        }
        drive.truckFl = TruckWheel("Fl");
        drive.truckFr = TruckWheel("Fr");
        drive.truckRl = TruckWheel("Rl");
        drive.truckRr = TruckWheel("Rr");
        drive.truckRl2 = TruckWheel("Rl2");
        drive.truckRr2 = TruckWheel("Rr2");
        // The wheel board follows the front-left collider's steer.
        Make("wheelBoard", truck).AddComponent<wheelBoardAlignment>().CorrespondingCollider = drive.truckFl;
        truck.AddComponent<hitSomething>().guiController = control;
        // AudioSource.PlayOneShot prints the clip's name, so hitching shows up as a line naming
        // "hitch".
        truck.AddComponent<AudioSource>().clip = new AudioClip { name = "hitch" };
        hitch = truck.AddComponent<attachTrailer>();
        hitch.midPoint = Make("midPoint", truck);
        hitch.mainCam = mainCamera.gameObject;
        // The camera follows the truck's midPoint.
        follow.target = hitch.midPoint.transform;
        Make("cab", truck).AddComponent<cabSteering>().wheelDegree = steering;
        // These triggers are tagged ParkingTrigger; the tests park by entering all four into
        // parkingSpace.
        for (int i = 1; i <= 4; i++)
            Make("trigger" + i, truck, "ParkingTrigger").AddComponent<Collider>();

        // The trailer starts kinematic; after hitching, the tests find it no longer kinematic.
        GameObject trailer = Make("trailer", null, "Trailer");
        trailer.AddComponent<Collider>();
        trailer.AddComponent<Rigidbody>().isKinematic = true;
        hitch.trailerModel = trailer.transform;
        hitch.support = Make("support1", trailer);
        hitch.support2 = Make("support2", trailer);
        hitch.attachPointTrailer = Make("attachPoint", trailer);
        trailerForce force = trailer.AddComponent<trailerForce>();
        force.truckHandler = drive;
        // The trailer's collider objects take the plain names ("Fl") and its meshes
        // "trailerFlMesh", which keeps them apart from the truck's "Flc" and "FlMesh".
        WheelCollider TrailerWheel(string name)
        {
            WheelCollider collider = Make(name, trailer).AddComponent<WheelCollider>();
            Make("trailer" + name + "Mesh", trailer).AddComponent<trailerWheelAlignment>().CorrespondingCollider = collider;
            return collider;
        }
        force.trailerFl = TrailerWheel("Fl");
        force.trailerFr = TrailerWheel("Fr");
        force.trailerRl = TrailerWheel("Rl");
        force.trailerRr = TrailerWheel("Rr");
        force.trailerRl2 = TrailerWheel("Rl2");
        force.trailerRr2 = TrailerWheel("Rr2");

        Parkingspace parking = Make("parkingSpace").AddComponent<Parkingspace>();
        // level3 leads to "level4" and level15 to "mainMenu".
        parking.nextLevelName = level < 15 ? "level" + (level + 1) : "mainMenu";
        parking.controllerGui = control;
        // The untagged wall fails a level when hit, while the ground tagged noHit does not.
        Make("wall");
        Make("ground", null, "noHit");

        control.vehicle = drive;
        control.hudHolder = hud;
        // A new sprite on each build, shared with controlScript so that Status can recognise
        // reverse.
        control.reverseControl = reverseSprite = new Sprite();
        control.timeText = Make("timeText", hud).AddComponent<Text>();
        // True only on level15.
        control.lastLevel = level == 15;
        control.mainCamera = mainCamera;
        control.trailerScript = hitch;
        control.parkingScript = parking;
    }
}
