/*
 * Cloud endpoints with a code, URL and credentials, read from TWNH_CURL. CloudUrlCollection adds
 * two direct queries beside the MainCollection behaviour. GetByUrl maps the first row whose
 * CURL_CURL equals the given URL, and GetAll maps every row.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using BririRo;
using BririRo.IO;
using BririRo.Mapping;
using ExternalChannelsCommon;
namespace WebBusiness.Objects
{
    public class CloudUrl : BaseObject
    {
        public string Code
        {
            get;
            set;
        }

        public string Url
        {
            get;
            set;
        }

        public string CloudUser
        {
            get;
            set;
        }

        public string CloudPassword
        {
            get;
            set;
        }
    }

    public class CloudUrlCollection : MainCollection<CloudUrl>
    {
        public CloudUrlCollection(Context context)
            : base(context)
        {
        }

        public CloudUrl GetByUrl(string url)
        {
            CloudUrl i = null;
            string WSELECT = @"SELECT *
FROM TWNH_CURL WHERE CURL_CURL = :CURL_CURL";
            foreach (System.Data.IDataRecord i1 in this.Session.BrowseData(WSELECT, ParameterCollection.Set("CURL_CURL", url)))
            {
                i = this.Session.GetFromRecord<CloudUrl>(i1);
                // Stops after the first mapped record. With duplicate URLs, the row returned
                // depends on database order; with no match, i stays null.
                break;
            }
            return (i);
        }

        public CloudUrl[] GetAll()
        {
            List<CloudUrl> i = new List<CloudUrl>();
            string WSELECT = @"SELECT *
FROM TWNH_CURL";
            foreach (System.Data.IDataRecord i1 in this.Session.BrowseData(WSELECT))
            {
                CloudUrl o2 = this.Session.GetFromRecord<CloudUrl>(i1);
                i.Add(o2);
            }
            // An empty table yields null rather than an empty array, so callers must check for
            // null.
            return (i.Count > 0 ? i.ToArray() : null);
        }

    }
}
