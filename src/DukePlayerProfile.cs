using System;

public class DukePlayerProfile {
	public DukePlayerProfile(){}
    
	public int? Id { get; set; }

	/// <summary>
	/// The client identifier.
	/// </summary>
	[Newtonsoft.Json.JsonProperty(PropertyName = "clientid")]
	public string clientId { get; set; }

	/// <summary>
	/// The stars.
	/// </summary>
	[Newtonsoft.Json.JsonProperty(PropertyName = "stars")]
	public int stars { get; set; }

    /// <summary>
    /// The level is stored as text; UpdateProfile and IsFurtherLevel parse it back to numbers.
    /// </summary>
    [Newtonsoft.Json.JsonProperty(PropertyName = "currentlevel")]
    public string currentLevel{ get; set; }

	[Newtonsoft.Json.JsonProperty(PropertyName = "playername")]
	public string playerName { get; set; }

	/// <summary>
	/// The iOS token.
	/// </summary>
	[Newtonsoft.Json.JsonProperty(PropertyName = "devicetokenios")]
	public string deviceTokenIOS { get; set; }

	[Newtonsoft.Json.JsonProperty(PropertyName = "__updatedat")]
	public DateTime __updatedat { get; set; }

    /// <summary>
    /// Restores defaults: Id 0, level "1", zero stars and an empty iOS token. MakeNewPlayer
    /// overwrites stars, level and name afterwards.
    /// </summary>
    public void Reset(string clientId){
		Id = 0;
		currentLevel = "1"; 
		playerName = "Sample Player";
		this.clientId = clientId;
		stars = 0;
		deviceTokenIOS = string.Empty;


	}

	public void ResetSG(){
	}

	/// <summary>
	/// Returns a <see cref="System.String"/> that represents the current <see cref="DukePlayerProfile"/>.
	/// </summary>
	/// <returns>A <see cref="System.String"/> that represents the current <see cref="DukePlayerProfile"/>.</returns>
	public override string ToString(){
		return "SmashPlayerProfile: " + Id;
	}
}
