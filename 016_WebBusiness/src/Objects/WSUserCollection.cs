/*
 * Looks up users by code. GetByCode asks the collection to load rows whose Code matches, then
 * returns the first loaded match, or null if none.
 */
namespace WebBusiness.Objects
{
    using System.Linq;
    using BririRo.IO;

    public class WSUserCollection : MainCollection<WSUser>
    {
        #region Constructors

        public WSUserCollection(Context context)
            : base(context) { }

        #endregion Constructors

        #region Methods

        public WSUser GetByCode(string userCode)
        {
            this.LoadByProperty("Code", userCode);
            return this.FirstOrDefault(x => x.Code == userCode);
        }

        #endregion Methods
    }
}
