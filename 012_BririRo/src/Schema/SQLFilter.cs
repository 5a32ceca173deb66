/*
 * Builds an equality filter as text by joining left=right terms with " AND ". AndParam adds a
 * colon before the parameter name, so AndParam("ID","id") adds ID=:id, and Clear empties the
 * builder so it can be reused.
 */
using System.Text;

namespace BririRo.Schema
{
    public class SQLFilter
    {
        private StringBuilder _sb = new StringBuilder();

        public void Clear() {
            _sb.Length = 0;
        }

        public SQLFilter And(string left, string right)
        {
            if (_sb.Length > 0) _sb.Append(" AND ");
            _sb.Append(left).Append("=").Append(right);
            return this;
        }

        public SQLFilter AndParam(string field, string para) {
            return And(field, ":" + para);
        }

        public override string ToString() {
            return _sb.ToString();
        }
    }
}
