namespace WSHTML5Support.Models
{
    /// <summary>
    /// The numbers are the rate plan codes "1" to "4" written by HTML5IOSupport.GetRatePlanAdditional.
    /// </summary>
    public enum AdditionalEntryType { Standard = 1, Breakfast = 2, Lunch = 3, Dinner = 4 }
}
