/*
 * Describes a reference between two definitions and its join text.
 */
namespace DataObjects.DataIO
{
    public interface IMapReference
    {
        LocalDefinition LocalDef { get;  }
        LocalDefinition ReferenceDef { get; }
        string JoinSentence { get; }
    }
}
