/// <summary>
/// Groups the string constants used for Resources.Load paths, scene names and GameObject tags.
/// Material and Prefabs values are paths inside a Resources folder; ManPlayer loads PREFAB_ADD_COIN
/// this way. Tag values must match the tags set up in the Unity project, because code compares
/// GameObject.tag against them. CameraResize follows fighters tagged TAG_PLAYER_1 or TAG_PLAYER_2.
/// ManPlayer checks the literal "weaponAttack" rather than TAG_WEAPON_ATTACK, so renaming that
/// constant leaves the check unchanged.
/// </summary>
public class Constants {

	public static class Material{
		public const string MATERIAL_COLOR_RED = "Material/ColorRed";
		public const string MATERIAL_COLOR_CHANGE1 = "Material/ColorChange1";
		public const string MATERIAL_COLOR_CHANGE2 = "Material/ColorChange2";
	}

	public static class Prefabs{
		public const string PREFAB_BLOOD = "Prefabs/blood";
		public const string PREFAB_BLOOD_NO = "Prefabs/blood_no";
		public const string PREFAB_ADD_COIN = "Prefabs/add_coin";
		public const string PREFAB_HEAD_KICK = "Prefabs/headKick";
		public const string PREFAB_BODY_KICK = "Prefabs/bodyKick";
	}

	public static class Scene{
		public const string SCENE_HOME = "Start";
		public const string SCENE_OPTIONS = "Options";
		public const string SCENE_PREPARE_ONE = "PrepareOne";
		public const string SCENE_PREPARE_TWO = "PrepareTwo";
		public const string SCENE_LEVEL_SELECT = "LevelSelect";
		public const string SCENE_CHARACTER_SELECT = "CharacterSelect";
		public const string SCENE_BATTLE_ONE_LEVEL = "OneLevel";
		public const string SCENE_BATTLE_ONE_LEVEL_GAINT = "OneLevel_gaint";
		public const string SCENE_BATTLE_TWO_PVP = "PVP";	
		public const string SCENE_BATTLE_ONE_ENDLESS = "OneEndless";
		public const string SCENE_BATTLE_TWO_ENDLESS = "TwoEndless";
	}

	public static class Tag{
		public const string TAG_HEAD = "head";
		public const string TAG_BODY = "body";
		public const string TAG_BODY_ATTACK = "bodyAttack";
		public const string TAG_WEAPON_BODY = "weaponBody";
		public const string TAG_WEAPON_ATTACK = "weaponAttack";
		public const string TAG_BODY_WEAPON_ATTACK = "bodyWeaponAttack";
		public const string TAG_PLAYER_1 = "Player1";
		public const string TAG_PLAYER_2 = "Player2";
		public const string TAG_AI = "AI";
		public const string TAG_BOUNDER = "Bounder";	
	}
}
