/*
 * Records user operations and resolves operation types by code. OperationLog rows hold who did
 * which operation and when, and OperationLogCollection finds the matching OperationType through a
 * per-instance cache of every type row, built on first use.
 */
using System;
using System.ComponentModel;

using System.Collections.Generic;
using BririRo;

namespace WebBusiness.Objects {
	public class OperationLog : BaseObject {
		public System.Guid UserId { get; set; }
		public System.Guid OperationTypeId { get; set; }
		public System.Nullable<System.Guid> Element { get; set; }
		public string Description { get; set; }
		public System.DateTime DateUpdate { get; set; }
	}

	public class OperationType : BaseObject {
		public string OperationCode { get; set; }
		public string Description { get; set; }
	}

	public class OperationTypeCollection : BaseCollection<OperationType> {
		public OperationTypeCollection(Session session) : base(session) { }
	}

	public class OperationLogCollection : MainCollection<OperationLog> {
		/// <summary>
		/// Built once per collection instance on the first GetOperationType call and never
		/// reloaded, so type rows added to the store later are not seen by this instance.
		/// </summary>
		private Dictionary<string, OperationType> _operationTypesByType;

		public OperationLogCollection(Context context) : base(context) { }

		/// <summary>
		/// Obtiene un operation type a partir de su codigo.
		/// </summary>
		/// <param name="operationCode">Codigo de la operacion.</param>
		/// <returns>Operation type, o null si no existe.</returns>
		public OperationType GetOperationType(string operationCode) {
			OperationType result = null;

			if (_operationTypesByType == null) {
				_operationTypesByType = new Dictionary<string, OperationType>();
				var col = new OperationTypeCollection(Session);
				col.LoadAll();
				foreach (var operation in col) {
					// Dictionary.Add throws ArgumentException if two rows share an OperationCode,
					// and ArgumentNullException for a null code.
					_operationTypesByType.Add(operation.OperationCode, operation);
				}
			}

			// When no type rows exist the lookup is skipped and null is returned; an unknown code
			// also leaves result null.
			if (_operationTypesByType != null && _operationTypesByType.Count > 0) {
				_operationTypesByType.TryGetValue(operationCode, out result);
			}
			return result;
		}

	}

}
