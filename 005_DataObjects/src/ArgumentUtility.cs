/*
 * Keeps an argument array and reports whether any entry exactly equals a given value,
 * case-sensitively.
 */
namespace DataObjects
{
    public class ArgumentUtility
    {
        string[] _args;
        public ArgumentUtility(string[] args)
        {
            _args = args;
        }
        public bool Check(string value)
        {
            foreach (string s in _args)
                if (s == value)
                    return true;
            return false;
        }
    }
}
