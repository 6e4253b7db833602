/*
 * Static global state and helpers shared across the game. The fields hold session, social, friend,
 * message, currency, booster and phase data; they are mutable statics that any code reads and
 * writes, and they last for the life of the app domain. The placement and scale helpers all build
 * on cameraHight and cameraWidth, so Camera.main must exist and be orthographic. Controller
 * accessors look objects up by scene name on every call. Network replies are parsed as XML or JSON
 * depending on their content type, and generic XML files are saved and loaded under
 * Application.persistentDataPath.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;


public static class Base
{
    public static bool isVKLoggedIn = false;

    public static int idGame = 1;
    public static string nameGame_en = "Candy Magic Factory";
    public static string nameGame_ru = "Конфетная Фабрика";
    public static string WEBGLver = "1.1.1.6";
    
	public static int ios_id = 1174546963;

	/// <summary>
	/// Selects which branch GetIdGameSocBackend and GetUserSocID take; the None default leaves them
	/// at 1 and "0".
	/// </summary>
	public static SocNet SocialNet = SocNet.None;
    //vkontakte
	public static string urlvk = "https://vk.com/app0000000";
	public static string url_groupvk = "https://vk.com/example_group";
    public static string url_groupvkforapp = "vk://vk.com/example_group";
	public static string UserIDVK;
	public static string AuthKeyVK;
    public static string httpProtocolVK;
	
	public static Phases GamePhase;
	public static SubPhases SubGamePhase;
	public static int curRound;

	public static int count_energy;
	public static int coin_count;
	public static string friendsStr;
    public static int activateAdsPlace = 0;

	public static List<string> friendId = new List<string>();
	public static List<string> friendName = new List<string>();
	public static List<string> friendPhoto = new List<string>();
	public static List<int> friendBox = new List<int>();
	public static List<int> friendInvite = new List<int>();

	public static List<string> messageId = new List<string>();
	public static List<int> messageType = new List<int>();
	public static List<string> messageFromId = new List<string>();
	public static List<string> messageFromName = new List<string>();
	public static List<int> messageBox = new List<int>();

	public static List<string> topfriendId = new List<string>();
	public static List<string> topfriendName = new List<string>();
	public static List<string> topfriendScore = new List<string>();
	public static List<int> topfriendBox = new List<int>();
	public static List<string> topfriendLevelId = new List<string>();
	public static List<string> topfriendLevel = new List<string>();

	public static List<string> InviteFriendId = new List<string>();
	public static List<string> InviteFriendName = new List<string>();
	public static List<string> InviteFriendPhoto = new List<string>();
	public static List<int> InviteFriendBox = new List<int>();

	public static string APIurl = "http://gameserver.example/api/gserv";
	public static string APIurlar = "http://gameserver.example/api/gservar";


	public static string date_energy = "1/1/2001 12:50:00 AM";
	/// <summary>
	/// Both booster arrays have a fixed length of 10, the same as the arrays in DataResult.
	/// </summary>
	public static int[] booster_count = new int[10];
	public static string[] booster_date = new string[10];
	public static int levScoresBefore;
	public static bool isEngagement;
	public static bool isRateUs;
	public static bool isNewLevelOpen;
    public static bool isWebBanner;
    public static bool SendInfAboutMe;//after authorization write about my status to db
	
	public static int musicstate = 1;
	public static int soundstate = 1;
	public static List<UserPhoto> userPhoto = new List<UserPhoto>();

	/// <summary>
	/// These are non-generic collections that store object, so callers must cast whatever they pop
	/// or dequeue.
	/// </summary>
	public static Stack PhasesStack = new Stack();
	public static Queue TasksPhasesQueue= new Queue();

	public static List<int> scores = new List<int>();
	public static Dictionary<int, int> beginoflocation = new Dictionary<int, int>();

	public static int videoround_count = 0;

    /// <summary>
    /// Facebook maps to 1 and Vkontakte to 3; any other value, None included, keeps the initial 1.
    /// </summary>
    public static int GetIdGameSocBackend()
    {
        int id = 1;
        if (Base.SocialNet == SocNet.Facebook)
        {
            id = 1;
        }

        if (Base.SocialNet == SocNet.Vkontakte)
        {
            id = 3;
        }
        return id;
    }

    /// <summary>
    /// Returns "0" unless a network is selected. Facebook reads the user id from the current access
    /// token; Vkontakte returns UserIDVK, which stays null until something assigns it.
    /// </summary>
    public static string GetUserSocID()
    {
        string id = "0";
        if (Base.SocialNet == SocNet.Facebook)
        {
            id = Facebook.Unity.AccessToken.CurrentAccessToken.UserId.ToString();
        }

        if (Base.SocialNet == SocNet.Vkontakte)
        {
            id = Base.UserIDVK;
        }
        return id;
    }

    /// <summary>
    /// Replaces two specific characters with the substitutes shown; a null argument throws from
    /// Replace.
    /// </summary>
    public static string FormatSymbols(string strin)
    {
        string strout = strin.Replace("і", "i");
        strout = strout.Replace("ё", "е");
        return strout;
    }

    /// <summary>
    /// orthographicSize is half the vertical extent in world units, so size 5 gives a full height
    /// of 10.
    /// </summary>
    public static float cameraHight()
    {
        return Camera.main.orthographicSize * 2;
    }

    /// <summary>
    /// Both branches give full height times aspect, for example size 5 and aspect 0.5625 give a
    /// width of 5.625.
    /// </summary>
    public static float cameraWidth()
    {
        if (Screen.height > Screen.width)
        {
            return Camera.main.orthographicSize * 2 * Camera.main.aspect;
        }
        else
        {
            return Camera.main.orthographicSize * Camera.main.aspect * 2;
        }
    }

    /// <summary>
    /// percX and percY are percentages of the visible area measured from its bottom-left corner.
    /// With camera x at 0 and width 5.625, the left edge is -2.8125, and percX 25 gives -2.8125 +
    /// 0.25 × 5.625 = -1.40625. The object's own z is kept.
    /// </summary>
    public static Vector3 objPositionCam(GameObject obj, float percX, float percY)
    {
        float mincam_x = Camera.main.transform.position.x - cameraWidth() / 2;
        float mincam_y = Camera.main.transform.position.y - cameraHight() / 2;

        float maxcam_x = mincam_x + cameraWidth();
        float maxcam_y = mincam_y + cameraHight();

        float x = mincam_x + (percX / 100) * (maxcam_x - mincam_x);
        float y = mincam_y + (percY / 100) * (maxcam_y - mincam_y);

        return new Vector3(x, y, obj.transform.position.z);
    }

    /// <summary>
    /// Copies the physical device orientation into Screen.orientation when the two differ, and
    /// returns true only when it changed something. FaceUp, FaceDown and Unknown fall through,
    /// return false and leave the orientation as it is.
    /// </summary>
    public static bool ScreenRotationEvent()
    {
        if (Input.deviceOrientation == DeviceOrientation.Portrait && Screen.orientation != ScreenOrientation.Portrait)
        {
            Screen.orientation = ScreenOrientation.Portrait;
            return true;
        }
        else if (Input.deviceOrientation == DeviceOrientation.PortraitUpsideDown && Screen.orientation != ScreenOrientation.PortraitUpsideDown)
        {
            Screen.orientation = ScreenOrientation.PortraitUpsideDown;
            return true;
        }
        else if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft)
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            return true;
        }
        else if (Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight)
        {
            Screen.orientation = ScreenOrientation.LandscapeRight;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Mobile devices use the current Screen.orientation; other platforms compare pixel sizes, so a
    /// square screen counts as Landscape.
    /// </summary>
    public static GameOrient ScreenOrient()
    {
        if (isTouchable())
        {
            if (Screen.orientation == ScreenOrientation.Portrait ||
            Screen.orientation == ScreenOrientation.PortraitUpsideDown)
            {
                return GameOrient.Portrait;
            }
            else
            {
                return GameOrient.Landscape;
            }
        }
        else
        {
            if (Screen.height > Screen.width)
            {
                return GameOrient.Portrait;
            }
            else
            {
                return GameOrient.Landscape;
            }
        }
    }


    /// <summary>
    /// Sets a uniform scale so an object original_size units tall spans the camera height; a camera
    /// height of 10 with original_size 5 gives scale 2 on all axes.
    /// </summary>
    public static void SetObjScaleCameraHight(GameObject obj, float original_size)
    {
        float cWH = cameraHight();
        float scaleg = cWH / original_size;
        obj.transform.localScale = new Vector3(scaleg, scaleg, scaleg);
    }
	
	

    /// <summary>
    /// Same as SetObjScaleCameraHight, but matches the camera width instead of the height.
    /// </summary>
    public static void SetObjScaleCameraWidth(GameObject obj, float original_size)
    {
        float cWW = cameraWidth();
        float scaleg = cWW / original_size;
        obj.transform.localScale = new Vector3(scaleg, scaleg, scaleg);
    }

    /// <summary>
    /// Single-axis version of objPositionCam; percX 50 returns the camera's x.
    /// </summary>
    public static float objPositionCamX(float percX)
    {

        float mincam_x = Camera.main.transform.position.x - cameraWidth() / 2;

        float maxcam_x = mincam_x + cameraWidth();

        float x = mincam_x + (percX / 100) * (maxcam_x - mincam_x);

        return x;
    }

    /// <summary>
    /// Single-axis version for y; percY 0 is the bottom edge and 100 the top edge.
    /// </summary>
    public static float objPositionCamY(float percY)
    {

        float mincam_y = Camera.main.transform.position.y - cameraHight() / 2;

        float maxcam_y = mincam_y + cameraHight();

        float y = mincam_y + (percY / 100) * (maxcam_y - mincam_y);

        return y;
    }


    /// <summary>
    /// Scales uniformly by camera height divided by 11.36, so a height of 10 gives about 0.880. It
    /// then centres the object on the camera's x and y and keeps its z.
    /// </summary>
    public static void SetMenuOrientScreen(GameObject obj)
    {
        float cWH = cameraHight();
        float scaleg = cWH / 11.36f;
        obj.transform.localScale = new Vector3(scaleg, scaleg, scaleg);
        obj.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, obj.transform.position.z);
    }

    /// <summary>
    /// Applies the same scale as SetMenuOrientScreen without moving the object.
    /// </summary>
    public static void SetObjOrientScreen(GameObject obj)
    {
        float cWH = cameraHight();
        float scaleg = cWH / 11.36f;
        obj.transform.localScale = new Vector3(scaleg, scaleg, scaleg);
    }

    /// <summary>
    /// Uses the same constant as the menu helpers but divides the height in portrait and the width
    /// in landscape, with orientation taken from ScreenOrient.
    /// </summary>
    public static Vector3 GetBoxScale()
    {
        GameOrient orient = Base.ScreenOrient();
        float cWW = cameraWidth();
        float cWH = cameraHight();
        float scaleg;
        if (orient == GameOrient.Portrait)
        {
            scaleg = cWH / 11.36f;
        }
        else
        {
            scaleg = cWW / 11.36f;
        }
        return new Vector3(scaleg, scaleg, scaleg);
    }

    /// <summary>
    /// True only when Application.isMobilePlatform reports a mobile platform; ScreenOrient uses
    /// this to choose how it detects orientation.
    /// </summary>
    public static bool isTouchable()
    {
        if (Application.isMobilePlatform)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Keeps the first texture stored for an id; later adds with the same id are ignored.
    /// </summary>
    public static void AddUserPhoto(string id, Texture2D photo)
    {
        if (Base.GetUserPhoto(id) == null)
        {
            Base.userPhoto.Add(new UserPhoto(id, photo));
        }
    }

    /// <summary>
    /// Searches the list linearly and returns null when no entry has the id.
    /// </summary>
    public static Texture2D GetUserPhoto(string id)
    {
        foreach (UserPhoto u in Base.userPhoto)
        {
            if (u.id == id)
            {
                return u.photo;
            }
        }
        return null;
    }

    /// <summary>
    /// Loads every sprite at the Resources path on each call. If names repeat, the last match wins;
    /// if nothing matches, it returns null.
    /// </summary>
    public static Sprite getSpriteFromAtlas(string name_atlas, string name_sprite)
    {
        Sprite mySprite = null;
        Sprite[] all = Resources.LoadAll<Sprite>(name_atlas);
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i].name == name_sprite)
            {
                mySprite = all[i];
            }
        }
        return mySprite;
    }

    /// <summary>
    /// Checks each direct child, and for a child that does not match, that child's own children;
    /// deeper levels are not searched. A null parent returns null.
    /// </summary>
    public static GameObject getChildObjectByName(GameObject parentobj, string namechild)
    {
        GameObject childobj = null;
        if (parentobj != null)
        {
            
            foreach (Transform child in parentobj.transform)
            {
                if (child.name == namechild)
                {
                    childobj = child.gameObject;
                    break;
                }
                else
                {
                    
                    foreach (Transform childchild in child.transform)
                    {
                        if (childchild.name == namechild)
                        {
                            childobj = childchild.gameObject;
                            break;
                        }
                    }
                }

            }
        }
        return childobj;
    }

	/// <summary>
	/// Returns the first child in transform order, or null for a null or childless parent.
	/// </summary>
	public static GameObject getChildObjectFirst(GameObject parentobj)
	{
		GameObject childobj = null;
		if (parentobj != null)
		{
			foreach (Transform child in parentobj.transform)
			{
				childobj = child.gameObject;
				break;
			}
		}
		return childobj;
	}

    /// <summary>
    /// Looks the object up by name on every call and does nothing when no object has that name.
    /// </summary>
    public static void sendMessageToObject(string name_object, string name_method)
    {
		GameObject page = GameObject.Find(name_object);
		if (page != null)
		{ 
			page.SendMessage(name_method);
		}
    }

    public static void sendMessageToObject(string name_object, string name_method, string message)
    {
		
		GameObject page = GameObject.Find(name_object);
		if (page != null)
		{
			page.SendMessage(name_method, message);
			
		}
    }

    /// <summary>
    /// FindWithTag returns a single tagged object; when there is none, no message is sent.
    /// </summary>
    public static void sendMessageToObjectByTag(string tag_object, string name_method, string message)
    {
        GameObject page = GameObject.FindWithTag(tag_object);
        if (page != null)
        {
            page.SendMessage(name_method, message);
        }
    }


    /// <summary>
    /// Chooses a parser from the Content-Type header. An xml type is read into getmodel by
    /// XmlSerializer with XmlResolver set to null, so external resources are not resolved. Any
    /// other type is parsed as JSON with MiniJSON and its "resp" value is cast to string, which
    /// throws if the key is missing. With no header, TryGetValue leaves typeresp null and an empty
    /// string is returned.
    /// </summary>
    public static string respDeserialize(WWW response)
    {
        string resp = string.Empty;

        string typeresp = string.Empty;
        response.responseHeaders.TryGetValue("CONTENT-TYPE", out typeresp);

        if (typeresp != null)
        {
            if (typeresp.Contains("xml"))
            {		
                XmlSerializer serializer = new XmlSerializer(typeof(getmodel));
                MemoryStream stream = new MemoryStream(response.bytes);
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.XmlResolver = null;
                getmodel resultFrXml = serializer.Deserialize(XmlReader.Create(stream, settings)) as getmodel;
                resp = resultFrXml.resp;
            }
            else
            {		
                Dictionary<string, object> dict = Facebook.MiniJSON.Json.Deserialize(response.text) as Dictionary<string, object>;
                resp = (string)dict["resp"];
            }
        }
        return resp;
    }

	/// <summary>
	/// Reflects only the platform's reachability flag; no server is contacted.
	/// </summary>
	public static bool CheckForInternetConnection () 
	{	
		if (Application.internetReachability == NetworkReachability.NotReachable) 
		{		
			return false;
		} else 
		{		
			return true;
		}	
	}

	/// <summary>
	/// Layers 1 to 5 map to z values from -0.1 down to -0.5, and any other number maps to 0.
	/// Combination places its count text on layer 5.
	/// </summary>
	public static float zLayer(int layer)
	{
		float z = 0.0f;
		if(layer == 1)
		{
			z = -0.1f;
		}
		if(layer == 2)
		{
			z = -0.2f;
		}
		if(layer == 3)
		{
			z = -0.3f;
		}
		if(layer == 4)
		{
			z = -0.4f;
		}
		if(layer == 5)
		{
			z = -0.5f;
		}
		return z;
	}

	/// <summary>
	/// Takes the midpoint starting from the smaller value, so 4 and 1 give 1 + 1.5 = 2.5; equal
	/// inputs return that value.
	/// </summary>
	public static float GetMiddleCoord(float coord1, float coord2)
	{
		float coordres;
		if (coord1 == coord2)
		{
			coordres = coord1;
		}
		else if (coord1 < coord2)
		{
			coordres = coord1 + (coord2 - coord1) / 2;
		}
		else
		{
			coordres = coord2 + (coord1 - coord2) / 2;
		}
		return coordres;
	}

	/// <summary>
	/// Requires position1 to lie strictly to the right and the gap to be at least diff: x values 3
	/// and 1 give true with diff 2 and false with diff 2.5.
	/// </summary>
	public static bool PositionLargerX(Vector3 position1, Vector3 position2, float diff)
	{
		if (position1.x > position2.x && Mathf.Abs(position1.x - position2.x) >= diff)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Same test as PositionLargerX, applied on the y axis.
	/// </summary>
	public static bool PositionLargerY(Vector3 position1, Vector3 position2, float diff)
	{
		if (position1.y > position2.y && Mathf.Abs(position1.y - position2.y) >= diff)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

    /// <summary>
    /// Finds the object by name on every call; if it is absent, GetComponent is called on null and
    /// throws NullReferenceException. The other accessors below behave the same way.
    /// </summary>
    public static GameController gameController()
    {
        return GameObject.Find("GameController").GetComponent<GameController>();
    }

    /// <summary>
    /// Reaches the Round component through the GameController's curRoundobj.
    /// </summary>
    public static Round currentRound()
    {
        return Base.gameController().curRoundobj.GetComponent<Round>();
    }

    public static GameObject gameControllerObj()
    {
        return GameObject.Find("GameController");
    }


    public static DataController dataController()
    {
        return GameObject.Find("DataController").GetComponent<DataController>();
    }


    public static AnalyticsController analyticsController()
    {
        return GameObject.Find("AnalyticsController").GetComponent<AnalyticsController>();
    }

    public static InterfaceController interfaceController()
    {
        return GameObject.Find("InterfaceController").GetComponent<InterfaceController>();
    }

    public static AdsController adsController()
    {
        return GameObject.Find("AdsController").GetComponent<AdsController>();
    }

    public static StoreController storeController()
    {
        return GameObject.Find("StoreController").GetComponent<StoreController>();
    }

    public static GameObject hudMovesObj()
    {
        return GameObject.Find("Hud_moves");
    }

    public static HudRound hudRound()
    {
        return GameObject.Find("Hud_round").GetComponent<HudRound>();
    }
    
    public static Map map()
    {
        return GameObject.Find("Map").GetComponent<Map>();
    }

    /// <summary>
    /// Builds the object name from "hud_" plus s, so s "top" looks up "hud_top".
    /// </summary>
    public static HudMap hudMap(string s)
    {
        return GameObject.Find("hud_" + s).GetComponent<HudMap>();
    }

    /// <summary>
    /// Plays only when DataController reports sound state 1 and obj is non-null; obj must carry an
    /// AudioSource.
    /// </summary>
    public static void playSound(GameObject obj)
    {
        if (dataController().GetSoundState() == 1 && obj != null)
        {
            obj.GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// For a missing key, TryGetValue overwrites res with null, so callers get null rather than an
    /// empty string.
    /// </summary>
    public static string GetDictStrValue(this Dictionary<string, string> dict, string key)
    {
        string res = string.Empty;
        dict.TryGetValue(key, out res);
        return res;
    }

    /// <summary>
    /// Writes to persistentDataPath/namefile.xml; FileMode.Create replaces any existing file.
    /// </summary>
    public static void SerializeToXmlFile<T>(string namefile, T typ)
    {
        System.IO.FileStream fs = new System.IO.FileStream(Application.persistentDataPath+"/"+ namefile + ".xml", 
            System.IO.FileMode.Create);
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        serializer.Serialize(fs, typ);
        fs.Close();
    }

    /// <summary>
    /// FileMode.Open throws FileNotFoundException if the file is absent, and T must match the type
    /// that was written.
    /// </summary>
    public static void DeserializeFromXmlFile<T>(string namefile, out T item)
    {
        using System.IO.FileStream fs = new System.IO.FileStream(Application.persistentDataPath+"/"+ namefile + ".xml", 
            System.IO.FileMode.Open);
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        item = (T)serializer.Deserialize(fs);
        fs.Close();
    }

    /// <summary>
    /// The integer Random.Range excludes max, so min 0, max 4 and except 1, 2 return 0 or 3. It
    /// redraws until the value is not excluded, so at least one value in [min, max) must be
    /// allowed.
    /// </summary>
    public static int RandomExcept(int min, int max, params int[] except)
    {
        int val = UnityEngine.Random.Range(min, max);

        List<int> exceptList = new List<int>(except);

        bool isInList = exceptList.Contains(val);
        while (isInList)
        {
            val = UnityEngine.Random.Range(min, max);
            isInList = exceptList.Contains(val);
        }
        return val;
    }


    public static string GetUnicodeString(string str)
    {
        byte[] unicodeBytes = Encoding.Unicode.GetBytes(str);
        string val = string.Empty;
        for (int i = 0; i + 1 < unicodeBytes.Length; i += 2){
            val += string.Format("{0}{1}", "\\u",(unicodeBytes[i] | unicodeBytes[i + 1] << 8).ToString("X4"));
        }
        return val;
    }

	/// <summary>
	/// Recurses through all descendants and adds order to each SpriteRenderer's existing
	/// sortingOrder rather than setting it. The root's own renderer is not changed, and repeated
	/// calls add up.
	/// </summary>
	public static void SetSpritesOrderChild(GameObject obj, int order)
	{
	    
		foreach(Transform child in obj.transform){

			SpriteRenderer sprite = child.gameObject.GetComponent<SpriteRenderer>();
			if(sprite !=  null)
			{
				sprite.sortingOrder += order;
			}
			SetSpritesOrderChild(child.gameObject,order);
		}
	}
}
