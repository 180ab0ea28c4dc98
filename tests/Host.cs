// The host for the tests: it plays the engine's part (building scenes and prefabs as their files
// would, wiring Inspector fields, delivering clicks, drags and contacts), the network's (a loopback
// server that HttpClient.DefaultProxy points at) and the user's. The game's code does the rest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A server on 127.0.0.1 that answers every proxied request from routes, else 404.</summary>
public static class Web
{
	public static readonly Dictionary<string, byte[]> routes = new Dictionary<string, byte[]>();
	public static readonly List<string> requests = new List<string>();

	[ModuleInitializer]
	internal static void Start()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		Task.Run(async () =>
		{
			while (true)
			{
				TcpClient client = await listener.AcceptTcpClientAsync();
				_ = Task.Run(() => Answer(client));
			}
		});
	}

	static void Answer(TcpClient client)
	{
		using (client)
		using (NetworkStream stream = client.GetStream())
		{
			StreamReader reader = new StreamReader(stream, Encoding.ASCII);
			string url = reader.ReadLine().Split(' ')[1];
			while (!string.IsNullOrEmpty(reader.ReadLine())) { }
			byte[] body;
			lock (routes)
			{
				requests.Add(url);
				routes.TryGetValue(url, out body);
			}
			string head = body == null ? "HTTP/1.1 404 Not Found\r\nContent-Length: 0" : "HTTP/1.1 200 OK\r\nContent-Length: " + body.Length;
			byte[] headBytes = Encoding.ASCII.GetBytes(head + "\r\nConnection: close\r\n\r\n");
			stream.Write(headBytes, 0, headBytes.Length);
			if (body != null) stream.Write(body, 0, body.Length);
		}
	}

	public static void Serve(string url, string text) { lock (routes) routes[url] = Encoding.UTF8.GetBytes(text); }

	public static void Serve(string url, byte[] data) { lock (routes) routes[url] = data; }
}

public abstract class GameTest : IDisposable
{
	readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

	protected GameTest()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "GameTests", Guid.NewGuid().ToString("N"));
		PlayerPrefs.DeleteAll();
		Engine.Reset();
		Application.platform = RuntimePlatform.Android;
		Application.systemLanguage = SystemLanguage.English;
		Application.identifier = "com.example.game";
		Application.openedURLs.Clear();
		Screen.width = 1920;
		Screen.height = 1080;
		Umeng.Analytics.events.Clear();
		Umeng.Analytics.appKey = null;
		AndroidJavaObject.calls.Clear();
		AndroidJavaObject.country = "US";
		Advertisement.result = ShowResult.Finished;
		Advertisement.shown.Clear();
		lock (Web.routes) { Web.routes.Clear(); Web.requests.Clear(); }
		UnityEngine.Random.InitState(7);

		Global.videoShowed = false;
		Ads.isAdmobShowing = false;
		Ads old = Ads.instance;
		Ads.instance = old.gameObject.AddComponent<Ads>();
		UnityEngine.Object.Destroy(old);
		AdsHelper.infos = null;
		OneLevelMode.mode = OneLevelMode.NORMAL;
		ChannelManager.channel_current = ChannelManager.channel_official;
		IAPManager.instance.onDispose();
		IAPManager.instance.onItemOwnedListener = null;
		SetStatic(typeof(PrepareOneController), "showLevel", false);
		SetStatic(typeof(StartController), "showPromotioned", false);
		SetStatic(typeof(PromotionHttp), "infos", null);
		SoundManager.instance.updateSound();
		SoundManager.instance.updateMusic();
		Music.Stop();
		Sounds.Clear();
		SceneManager.sceneLoaded += Loaded;
	}

	public void Dispose()
	{
		SceneManager.sceneLoaded -= Loaded;
		Engine.Reset();
	}

	void Loaded(Scene scene, LoadSceneMode mode)
	{
		if (scenes.TryGetValue(scene.name, out Action build)) build();
	}

	/// <summary>Builds a scene's objects whenever the game loads it.</summary>
	protected void OnScene(string name, Action build) { scenes[name] = build; }

	protected static string ActiveScene { get { return SceneManager.GetActiveScene().name; } }

	protected static List<string> Events { get { return Umeng.Analytics.events; } }

	protected static AudioSource Music { get { return (AudioSource)Field(SoundManager.instance, "bgAudio"); } }

	protected static List<AudioClip> Sounds { get { return ((AudioSource)Field(SoundManager.instance, "oneShotAudio")).oneShots; } }

	protected static AudioClip Clip(string name) { return (AudioClip)Resources.Load("Musics/" + name); }

	protected static object Field(object target, string name)
	{
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}

	protected static void SetStatic(Type type, string name, object value)
	{
		type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}

	protected static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.SetActive(active);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	protected static T Ui<T>(string name, GameObject parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	/// <summary>A scene object carrying T, its Inspector fields filled, woken once wire has run.</summary>
	protected static T Build<T>(Action<T> wire = null) where T : MonoBehaviour
	{
		GameObject go = Obj(typeof(T).Name, null, false);
		T component = Add<T>(go);
		wire?.Invoke(component);
		go.SetActive(true);
		return component;
	}

	/// <summary>Adds T and fills each empty Inspector field with a new object of its type under go.</summary>
	protected static T Add<T>(GameObject go) where T : MonoBehaviour
	{
		T component = go.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.GetValue(component) != null || f.IsDefined(typeof(HideInInspector))) continue;
			if (f.FieldType == typeof(GameObject)) f.SetValue(component, Obj(f.Name, go));
			else if (f.FieldType == typeof(Sprite)) f.SetValue(component, new Sprite { name = f.Name });
			else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(TimeCount))
				f.SetValue(component, typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(f.FieldType).Invoke(Obj(f.Name, go), null));
		}
		return component;
	}

	protected static void Click(Toggle toggle) { toggle.OnPointerClick(new PointerEventData()); }

	/// <summary>A GameObject with the children named, each an Image or a Text as its name says.</summary>
	protected static GameObject Entry(string name, params string[] children)
	{
		GameObject go = Obj(name);
		foreach (string child in children)
		{
			GameObject c = Obj(child, go);
			if (child.StartsWith("Text")) c.AddComponent<Text>();
			else if (child == "btn" || child == "image" || child == "unlock") { c.AddComponent<Image>(); c.AddComponent<Button>(); }
			else c.AddComponent<Image>();
		}
		return go;
	}

	// ---- promotion ----

	protected const string PromotionList = "http://api.melneza.com/ads/data/crossads.json";

	/// <summary>Serves the promotion list and a 4 x 2 PNG for each of its four images.</summary>
	protected static void ServePromotion()
	{
		string App(string name) => "{\"imageurls\":\"http://promo.test/" + name + "_s.png\",\"imageurlh\":\"http://promo.test/" + name + "_h.png\",\"gpurl\":\"market://" + name + "\",\"iosurl\":\"itms://" + name + "\",\"androidpackagename\":\"com.promo.original\",\"iosid\":\"id-original\"}";
		Web.Serve(PromotionList, "{\"orignal\":" + App("original") + ",\"backup\":" + App("backup") + "}");
		byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 4, 0, 0, 0, 2, 8, 6, 0, 0, 0 };
		foreach (string image in new[] { "original_s", "original_h", "backup_s", "backup_h" }) Web.Serve("http://promo.test/" + image + ".png", png);
	}

	/// <summary>The ImagePromotion prefab: an Image with PromotionCs and a "Reward" child holding "Reward_txt".</summary>
	protected static void AddPromotionPrefab()
	{
		GameObject promotion = Obj("ImagePromotion", null, false);
		promotion.AddComponent<Image>();
		promotion.AddComponent<PromotionCs>();
		GameObject reward = Obj("Reward", promotion);
		Ui<Text>("Reward_txt", reward);
		Prefab("Prefabs/ImagePromotion", promotion);
	}

	// ---- fighters and battle scenes ----

	public static readonly string[] Prefabs = { "us", "france", "japan", "thailand", "mongolia", "china", "brazil", "greece" };

	/// <summary>Adds a fighter prefab under every character's path, as the project's assets hold them.</summary>
	protected static void AddFighters(float bladeDamage = 20)
	{
		foreach (string name in Prefabs) Prefab("Prefabs/Man/" + name, Fighter(name, bladeDamage));
		GameObject add = Obj("add_coin", null, false);
		Add<CoinAdd>(add);
		Prefab(Constants.Prefabs.PREFAB_ADD_COIN, add);
		GameObject head = Obj("headKick", null, false);
		head.AddComponent<HeadKick>();
		Prefab(Constants.Prefabs.PREFAB_HEAD_KICK, head);
		GameObject body = Obj("bodyKick", null, false);
		body.AddComponent<BodyKick>();
		Prefab(Constants.Prefabs.PREFAB_BODY_KICK, body);
	}

	/// <summary>Adds an object built while inactive as a prefab asset; its clones come out active.</summary>
	protected static void Prefab(string path, GameObject asset)
	{
		Resources.Add(path, asset);
		asset.SetActive(true);
	}

	static GameObject Fighter(string name, float bladeDamage)
	{
		GameObject root = Obj(name, null, false);
		root.AddComponent<Rigidbody2D>();
		ManPlayer player = root.AddComponent<ManPlayer>();
		ManAI ai = root.AddComponent<ManAI>();
		GameObject anchor = Obj("anchor", root);
		player.forceAnchor = anchor;
		ai.forceAnchor = anchor;
		Part<Head>(root, "head", 5, new Vector3(0, 1, 0)).gameObject.AddComponent<HingeJoint2D>();
		Part<Body>(root, "body", 5, Vector3.zero).gameObject.AddComponent<FixedJoint2D>();
		ai.attackBodys.Add(Part<BodyAttack>(root, "bodyAttack", 10, new Vector3(0.5f, 0, 0)).gameObject);
		Part<WeaponBody>(root, "weaponBody", 5, new Vector3(1, 0.5f, 0));
		FightCollider blade = Part<WeaponAttack>(root, "weaponAttack", bladeDamage, new Vector3(1.5f, 0.5f, 0));
		WeaponProp weapon = new WeaponProp { weapon = blade.GetComponent<Rigidbody2D>(), anchor = blade.transform };
		player.weapons.Add(weapon);
		ai.weapons.Add(weapon);
		// A part with no body of its own moves with the fighter's, so a death leaves its collider on.
		GameObject loose = Obj("loose", root);
		loose.tag = "head";
		Head part = loose.AddComponent<Head>();
		part.ownerGameObject = root;
		part.attackDamage = bladeDamage;
		return root;
	}

	static FightCollider Part<T>(GameObject root, string tag, float damage, Vector3 position) where T : FightCollider
	{
		GameObject part = Obj(tag, root);
		part.tag = tag;
		part.transform.localPosition = position;
		part.AddComponent<Rigidbody2D>();
		part.AddComponent<SpriteRenderer>().material = new Material { name = "skin" };
		T collider = part.AddComponent<T>();
		collider.ownerGameObject = root;
		collider.attackDamage = damage;
		return collider;
	}

	/// <summary>The part of a fighter that carries the tag.</summary>
	protected static FightCollider PartOf(GameObject fighter, string tag)
	{
		return fighter.transform.Find(tag).GetComponent<FightCollider>();
	}

	/// <summary>A contact between two parts, sent to both as the physics engine would.</summary>
	protected static void Contact(FightCollider a, FightCollider b)
	{
		Vector2 point = (a.transform.position + b.transform.position) / 2;
		a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(b.gameObject, point));
		b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(a.gameObject, point));
	}

	/// <summary>The camera, countdown and match clock every battle scene holds.</summary>
	protected static CameraResize BattleCamera()
	{
		GameObject camera = Obj("Main Camera", null, false);
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		CameraResize resize = camera.AddComponent<CameraResize>();
		camera.SetActive(true);
		Ui<Text>("CountDown").gameObject.AddComponent<CountDown>();
		return resize;
	}

	/// <summary>A battle scene: camera, countdown, clock, and the mode's two managers on one object.</summary>
	protected static (TGame game, TGen gen) Battle<TGame, TGen>() where TGame : MonoBehaviour where TGen : MonoBehaviour
	{
		BattleCamera();
		TimeCount clock = Clock();
		GameObject go = Obj("Managers", null, false);
		TGame game = Add<TGame>(go);
		TGen gen = Add<TGen>(go);
		typeof(TGame).GetField("timeCount")?.SetValue(game, clock);
		((GameObject)Field(game, "resultPanel")).SetActive(false);
		((GameObject)Field(game, "pausePanel")).SetActive(false);
		go.SetActive(true);
		return (game, gen);
	}

	protected static TimeCount Clock()
	{
		GameObject time = Obj("TimeCount");
		time.AddComponent<Text>();
		return time.AddComponent<TimeCount>();
	}

	protected static List<GameObject> Fighters(string tag)
	{
		return Camera.main.GetComponent<CameraResize>().manEntity.FindAll(m => m && m.CompareTag(tag));
	}

	/// <summary>Waits out the 500 ms rule, then hits the target's part with the attacker's blade.</summary>
	protected static void Strike(GameObject attacker, GameObject target, string part = "head")
	{
		System.Threading.Thread.Sleep(520);
		Contact(PartOf(attacker, "weaponAttack"), PartOf(target, part));
	}
}
