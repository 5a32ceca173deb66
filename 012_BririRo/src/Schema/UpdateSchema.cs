/*
 * Declares UpdateSchema with no members or behaviour.
 */
namespace BririRo.Schema
{
    public class UpdateSchema
    {
    }
}
