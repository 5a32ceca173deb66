/*
 * Holds what is exported per channel: ChannelEntity names an entity by channel type and code,
 * OperatorExport pairs an operator code with a copy-operator code, and ChannelEntityExport
 * attaches a string-keyed dictionary of OperatorExport entries to an entity.
 */
using ExternalChannelsCommon;
using System.Collections.Generic;

namespace ExternalChannel.Data
{
    public class OperatorExport
    {
        #region Propierties
        public string OperatorCode { get; set; }
        public string CopyOperatorCode { get; set; }
        #endregion

        #region Constructure
        public OperatorExport(string operatorCode, string copyOperatorCode) 
        {
            this.OperatorCode = operatorCode;
            this.CopyOperatorCode = copyOperatorCode;
        }
        #endregion
    }

    /// <summary>
    /// Clase que sirve pra ver que se exporta
    /// </summary>
    public class ChannelEntity
    {
        #region Properties
        public string EntiyCode { get; set; }
        public EChannelType ChannelCode { get; set; }
        #endregion

        #region Constructures

        /// <summary>
        /// The parameter order is the channel first, then the entity code.
        /// </summary>
        public ChannelEntity(EChannelType channelCode, string entityCode)
        {
            this.ChannelCode = channelCode;
            this.EntiyCode = entityCode;
        }
        #endregion

    }
    public class ChannelEntityExport : ChannelEntity
    {
        #region Private fields
        /// <summary>
        /// Starts empty rather than null; nothing here ties a key to the OperatorCode of its value,
        /// and the setter can replace the dictionary with null.
        /// </summary>
        private Dictionary<string, OperatorExport> _operatorExportList = new Dictionary<string, OperatorExport>();
        #endregion

        #region Properties
        public Dictionary<string, OperatorExport> OperatorExportList
        {
            get
            {
                return this._operatorExportList;
            }
            set
            {
                this._operatorExportList = value;
            }
        }
        #endregion

        #region Constructures

        public ChannelEntityExport(EChannelType channelCode, string entityCode)
            : base(channelCode, entityCode)
        {

        }

        #endregion

    }
}
