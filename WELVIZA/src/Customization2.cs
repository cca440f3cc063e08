using System.Collections.Generic;

/// <summary>
/// Wraps a list of customization entries, so its JSON is an object with a "customization" property.
/// </summary>
public class Customization2
{
    public List<CustomizationData> customization { get; set; }
}
