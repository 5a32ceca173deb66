/*
 * Treats a string as an array of boolean flags, one char per flag, where '1' means set.
 */
namespace DataObjects
{
    public class StringFlags
    {        
        private char[] _value;
        public StringFlags(string value, int size)
        {            
            // Null becomes empty, and shorter values are padded with spaces to size, so the padded
            // positions read false. Longer values keep their full length.
            _value = (value ?? string.Empty).PadRight(size, ' ').ToCharArray();
        }
        public bool this[int index]
        {
            get
            {
                return _value[index] == '1';
            }
            set
            {
                _value[index] = value ? '1' : '0';
            }
        }
        public string Value
        {
            get
            {
                return new string(_value);
            }
        }
        public static string CreateValue(params bool[] values)
        {
            var arr = new char[values.Length];
            for (int i = 0; i < values.Length; i++)
                arr[i] = values[i] ? '1' : '0';
            return new string(arr);
        }
    }    
}
