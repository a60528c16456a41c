// Custom levels and the editor helpers. CustomLevel (--level names the level's id on the level
// server) is the play scene whose GameManager waits for CustomLevel's download. LevelDump holds
// the level dump, which walks the scenes of indexes fromIndex..toIndex-1 (0 and 1: the play
// scenes). The play scene gets WriteLocations, the editor its LevelClient and an input group under
// a BrinotraManager; their inspector toggles are set with `set OBJECT FIELD VALUE`.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterCustomLevels()
	{
		Builders["CustomLevel"] = BuildCustomLevel;
		Builders["LevelDump"] = () => Add<fullLevelDumpToXml>(Make("LevelDump"));
	}

	static void BuildCustomLevel()
	{
		BuildLevel();
		GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		gm.enabled = false;
		CustomLevel custom = Add<CustomLevel>(Make("CustomLevel"));
		custom.levelRead = gm.levelRead;
		custom.gameManager = gm;
		custom.levelId = gm.levelName;
		custom.serverUrl = Settings.Mapped(custom.serverUrl);
	}

	/// <summary>The play scene's helper that writes the stick locations (writeLocations) to paikat.xml.</summary>
	static void LevelHelpers(GameManager gm)
	{
		Add<WriteLocations>(Make("WriteLocations")).gameManager = gm;
	}

	/// <summary>The editor's level client (UploadClicked posts through it) and an input group of 3 fields (createGroup).</summary>
	static void CreatorHelpers(GameObject creatorGo, Camera uiCam)
	{
		LevelClient client = Add<LevelClient>(creatorGo);
		client.levelCreator = creatorGo.GetComponent<LevelCreator>();
		client.serverUrl = Settings.Mapped(client.serverUrl);

		GameObject manager = Make("BrinotraManager", uiCam.transform);
		Add<BrinotraManager>(manager);
		InputGroup group = Add<InputGroup>(Make("InputGroup", manager.transform));
		group.count = 3;
		group.keyPrefix = "key";
		group.labelPrefix = "Field ";
		GameObject field = Inactive(Make("Input", manager.transform));
		Add<KInputField>(field).label = Add<UILabel>(Make("Label", field.transform));
		group.inputTemplate = field;
	}
}
