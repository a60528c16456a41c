/// <summary>
/// Holds a to-do entry whose text and flag serialize as "text" and "complete"; ToString joins id,
/// text and flag with commas.
/// </summary>
public class ToDoItem
{
    public int? Id { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "text")]
    public string Text { get; set; }

    [Newtonsoft.Json.JsonProperty(PropertyName = "complete")]
    public bool Complete { get; set; }

    public override string ToString()
    {
        return Id + "," + Text + "," + Complete;
    }
}
