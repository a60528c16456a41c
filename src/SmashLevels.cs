/*
 * Defines the per-level cloud record, whose properties carry lower-case JSON names, and a holder
 * that builds one such record from a loosely typed dictionary along with the owning player's name,
 * client id and total stars.
 */
using System.Collections.Generic;

public class DukeLevelData {
	public DukeLevelData(){}
    
	public int? Id { get; set; }

	[Newtonsoft.Json.JsonProperty(PropertyName = "stars")]
	public int stars { get; set; }

	[Newtonsoft.Json.JsonProperty(PropertyName = "allstars")]
	public int allStars { get; set; }

	[Newtonsoft.Json.JsonProperty(PropertyName = "userid")]
	public int? userId { get; set; }

	[Newtonsoft.Json.JsonProperty(PropertyName = "level")]
	public int level { get; set; }

	[Newtonsoft.Json.JsonProperty(PropertyName = "toolcount")]
	public int toolCount { get; set; }

	[Newtonsoft.Json.JsonProperty(PropertyName = "time")]
	public int time { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "videoid")]
    public int videoId { get; set; }

	/// <summary>
	/// Set resets Id to 0 and leaves toolCount, time and videoId untouched.
	/// </summary>
	public void Set(int level, int? userId, int stars = 0, int allStars = 0){
		Id = 0;
		this.userId = userId;
		this.stars = stars;
		this.allStars = allStars;
		this.level = level;
	}
}

/// <summary>
/// Smash level data holder. Used when fetching player and level data from azure.
/// </summary>
public class DukeLevelDataHolder{
	public string playerName;
	public string clientId;
	public int allStars;

	public DukeLevelData levelInfo;

    public DukeLevelDataHolder() { }

	/// <summary>
	/// Keys are matched exactly and any others are ignored. Each numeric value goes through
	/// ToString and int.Parse, so a non-numeric value throws. "id" fills the record's userId and
	/// "levelId" its Id; "allStars" is the player's total kept on the holder, while "allStarsLevel"
	/// goes to the record.
	/// </summary>
	public void Read(System.Collections.Generic.Dictionary<string, object> levelData){
		DukeLevelData sps = new DukeLevelData();

		foreach(KeyValuePair<string, object> info in levelData){

			if (info.Key == "levelId"){
				sps.Id = int.Parse(info.Value.ToString());
			}

			if (info.Key == "id"){
				sps.userId = int.Parse(info.Value.ToString());
			}

			if (info.Key == "name"){
				playerName = info.Value.ToString();
			}

			if (info.Key == "clientid"){
				clientId = info.Value.ToString();
			}

			if (info.Key == "level"){
				sps.level = int.Parse(info.Value.ToString());
			}

			if (info.Key == "allStars"){
				allStars = int.Parse(info.Value.ToString());
			}

			if (info.Key == "allStarsLevel"){
				sps.allStars = int.Parse(info.Value.ToString());
			}

			if (info.Key == "levelStars"){
				sps.stars = int.Parse(info.Value.ToString());
			}

		}

		levelInfo = sps;

	}
}
