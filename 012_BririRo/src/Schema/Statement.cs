/*
 * Serves as the base for database commands and holds the dialect given at construction;
 * GetCommandText returns an empty string unless a subclass overrides it.
 */
namespace BririRo.Schema
{
    /// <summary>
    /// Encapsulates a database command or operation.
    /// </summary>
    public class Statement
    {
        #region Construction

        private BririRo.Dialects.BaseDialect _dialect;

        public Statement(BririRo.Dialects.BaseDialect dialect) {
            _dialect = dialect;
        }

        #endregion

        public BririRo.Dialects.BaseDialect Dialect {
            get { return _dialect; }
        }

        public virtual string GetCommandText() { return string.Empty; }
    }
}
