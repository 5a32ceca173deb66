/*
 * Export modes None, Availability and Inventory, numbered 0 to 2.
 */
namespace WSHTML5Support.Models
{
    public enum ExternalChannelExportMode { None, Availability, Inventory }
}
