/// <summary>
/// Holds one player's star counts for one level, with JSON names mapped to lower-case fields; Set
/// fills every property and resets Id to 0.
/// </summary>
public class DukeLevels {
	public DukeLevels(){}
    
	public int? Id { get; set; }

	[Newtonsoft.Json.JsonProperty(PropertyName = "stars")]
	public int stars { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "allstars")]
    public int allStars { get; set; }

	[Newtonsoft.Json.JsonProperty(PropertyName = "userid")]
	public int? userId { get; set; }

	[Newtonsoft.Json.JsonProperty(PropertyName = "level")]
    public int level { get; set; }

	public void Set(int? userId, int stars, int allStars, int level){
		Id = 0;
		this.userId = userId;
		this.stars = stars;
		this.allStars = allStars;
		this.level = level;
	}
}
