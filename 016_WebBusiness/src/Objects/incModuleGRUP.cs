/*
 * User groups with a code, name, password and cloud connection details. GroupCollection finds a
 * group by code, and it lists groups through a join against TWNH_PARA.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using BririRo;
using BririRo.IO;

namespace WebBusiness.Objects
{
	public class Group : BaseObject
	{
		public string Code
		{
			get;
			set;
		}
		public string Name
		{
			get;
			set;
		}
		public string Password
		{
			get;
			set;
		}

		// Campos AutoRegistro: explícitamente se carga a mano dependiendo de si existe o no la instalación local
		public string CloudEndPoint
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
		public System.Collections.IEnumerable CloudUrlList { get; set; }
	}

	public class GroupCollection : MainCollection<Group>
	{
		public GroupCollection(Context context) : base(context)
		{
		}

		public Group GetByCode(string code)
		{
			// Loads the rows matching the code into the collection, then returns the first item in
			// memory with exactly that code, or null if there is none.
			this.LoadByProperty("Code", code);
			return this.FirstOrDefault(x => x.Code == code);
		}

		public Group[] LoadGroupsChannels()
		{
			// Keeps each group whose GRUP_ID differs from a TWNH_PARA row's GRUP_ID. With several
			// TWNH_PARA rows, a group appears once per non-matching row; an empty result gives
			// null.
			string WSELECT = @"SELECT GRUP.*
FROM TWNH_GRUP GRUP, TWNH_PARA PARA
WHERE GRUP.GRUP_ID <> PARA.GRUP_ID
ORDER BY GRUP.GRUP_NAME";
			List<Group> i = new List<Group>();
			foreach (System.Data.IDataRecord i1 in this.Session.BrowseData(WSELECT))
			{
				Group o2 = this.Session.GetFromRecord<Group>(i1);
				i.Add(o2);
			}
			return (i.Count > 0 ? i.ToArray() : null);
		}
	}
}
