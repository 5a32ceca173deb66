namespace WSHTML5Support.Models
{
    public enum EServiceType
    {
        Service,
        Supplement,
        Tax
    }
}
