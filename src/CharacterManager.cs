/*
 * Holds a fixed registry of eight playable characters and a table that maps each level to its AI
 * opponent. The static constructor fills both before first use. Every lookup goes through the
 * static methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterManager {
		
	/// <summary>
	/// Character id 0 is the first entry in the registry.
	/// </summary>
	public static int DEFAULT_CHARACTER_ID = 0;
	/// <summary>
	/// Entries are added in ascending cost order, not id order, so list index and id differ.
	/// </summary>
	private static List<Character> characters = new List<Character> ();
	private static Dictionary<int, int> charactersToLevel = new Dictionary<int, int>();
	static CharacterManager(){
		Character US = new Character ();
		US.id = 0;
		US.name = "Declan";
		US.image = "Image/Mans/US/image";
		US.head = "Image/Mans/US/head";
		US.country = "Image/Mans/US/country";
		US.prefab = "Prefabs/Man/us";
		US.cost = 100;
		US.attackValue = 6.13f;
		US.defendValue = 5.00f;
		US.complexValue = 5.56f;
		characters.Add (US);

		Character france = new Character ();
		france.id = 1;
		france.name = "Bastian";
		france.image = "Image/Mans/France/image";
		france.head = "Image/Mans/France/head";
		france.country = "Image/Mans/France/country";
		france.prefab = "Prefabs/Man/france";
		france.cost = 200;
		france.attackValue = 6.18f;
		france.defendValue = 5.55f;
		france.complexValue = 5.86f;
		characters.Add (france);

		Character japan = new Character ();
		japan.id = 5;
		japan.name = "Hazaki";
		japan.image = "Image/Mans/Japan/image";
		japan.head = "Image/Mans/Japan/head";
		japan.country = "Image/Mans/Japan/country";
		japan.prefab = "Prefabs/Man/japan";
		japan.cost = 300;
		japan.attackValue = 6.45f;
		japan.defendValue = 5.91f;
		japan.complexValue = 6.18f;
		characters.Add (japan);

		Character thailand = new Character ();
		thailand.id = 4;
		thailand.name = "Banya";
		thailand.image = "Image/Mans/Thailand/image";
		thailand.head = "Image/Mans/Thailand/head";
		thailand.country = "Image/Mans/Thailand/country";
		thailand.prefab = "Prefabs/Man/thailand";
		thailand.cost = 500;
		thailand.attackValue = 7.73f;
		thailand.defendValue = 3.73f;
		thailand.complexValue = 5.73f;
		characters.Add (thailand);


		Character mongolia = new Character ();
		mongolia.id = 3;
		mongolia.name = "Hasgoo";
		mongolia.image = "Image/Mans/Mongolia/image";
		mongolia.head = "Image/Mans/Mongolia/head";
		mongolia.country = "Image/Mans/Mongolia/country";
		mongolia.prefab = "Prefabs/Man/mongolia";
		mongolia.cost = 800;
		mongolia.attackValue = 8.36f;
		mongolia.defendValue = 3.18f;
		mongolia.complexValue = 5.77f;
		characters.Add (mongolia);

		Character china = new Character ();
		china.id = 7;
		china.name = "ShengLong";
		china.image = "Image/Mans/China/image";
		china.head = "Image/Mans/China/head";
		china.country = "Image/Mans/China/country";
		china.prefab = "Prefabs/Man/china";
		china.cost = 1200;
		china.attackValue = 7.09f;
		china.defendValue = 5.18f;
		china.complexValue = 6.14f;
		characters.Add (china);

		Character brazil = new Character ();
		brazil.id = 2;
		brazil.name = "Rafealle";
		brazil.image = "Image/Mans/Brazil/image";
		brazil.head = "Image/Mans/Brazil/head";
		brazil.country = "Image/Mans/Brazil/country";
		brazil.prefab = "Prefabs/Man/brazil";
		brazil.cost = 1500;
		brazil.attackValue = 6.55f;
		brazil.defendValue = 4.64f;
		brazil.complexValue = 5.59f;
		characters.Add (brazil);

		Character greece = new Character ();
		greece.id = 6;
		greece.name = "Cornelia";
		greece.image = "Image/Mans/Greece/image";
		greece.head = "Image/Mans/Greece/head";
		greece.country = "Image/Mans/Greece/country";
		greece.prefab = "Prefabs/Man/greece";
		greece.cost = 2000;
		greece.attackValue = 5.73f;
		greece.defendValue = 5.18f;
		greece.complexValue = 5.45f;
		characters.Add (greece);

		// The key is the level index and the value is a character id. For example, level 2 maps to
		// id 5, the 300-cost character.
		charactersToLevel.Add (0, 0);
		charactersToLevel.Add (1, 1);
		charactersToLevel.Add (2, 5);
		charactersToLevel.Add (3, 4);
		charactersToLevel.Add (4, 3);
		charactersToLevel.Add (5, 7);
		charactersToLevel.Add (6, 2);
		charactersToLevel.Add (7, 6);
	}

	/// <summary>
	/// Linear scan; returns null for an unknown id.
	/// </summary>
	public static Character findCharacterById(int id){
		foreach (Character character in characters) {
			if (character.id == id) {
				return character;
			}
		}
		return null;
	}

	/// <summary>
	/// Throws KeyNotFoundException for levels outside 0–7. Every mapped id exists, so a valid level
	/// never yields null.
	/// </summary>
	public static Character findCharacterAIByLevel(int level){
		return findCharacterById(charactersToLevel[level]);
	}

	public static Character getRandomCharacter(){		
		// The integer Range excludes its upper bound, so the index is 0 to Count-1.
		return characters[UnityEngine.Random.Range(0,characters.Count)];
	}

	public static List<Character> getAllCharacter(){
		// Returns a new list, so callers can reorder or remove entries without touching the
		// registry. The Character objects themselves are shared.
		List<Character> newList = new List<Character> ();
		foreach (Character character in characters) {
			newList.Add (character);
		}
		return newList;
	}

	/// <summary>
	/// Equals the number of level entries, 8, which is also the number of AI opponents.
	/// </summary>
	public static int getLevelCount(){
		return charactersToLevel.Count;
	}
}
