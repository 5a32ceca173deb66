namespace WSHTML5Support.Models
{
    /// <summary>
    /// Read from the rate plan codes "1" to "4" by HTML5IOSupport.GetHTML5RatePlanAdditional.
    /// </summary>
    public enum AdditionalEntryTypeHTML5 { Standard = 1, Breakfast = 2, Lunch = 3, Dinner = 4 }
}
