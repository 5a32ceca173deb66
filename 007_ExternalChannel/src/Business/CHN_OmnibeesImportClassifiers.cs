/*
 * Fetches the list of channel sources from a remote SOAP pull service and turns it into key/value
 * drop-down entries. ClassifiersRetrieveCommunication builds a ChannelsRQ and passes it to the
 * inherited HTTPPost. The SerializeObject override wraps the request in a SOAP envelope with a
 * credentials header. The DeserializeObject override pulls the ChannelsRS element back out of the
 * reply. ProcessChannelResponse copies named channels into ChannelOriginList, and
 * ClassifiersRetrieveInformation returns a text log of the re-serialized reply. Only the
 * ChannelSourcesRQ post type is handled; any other type serializes to an empty string and
 * deserializes to null.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using ExternalChannel.CHNExceptions;
using ExternalChannelsCommon;
using OmnibeesMessages.com.omnibees.pmscert;
using GalreNex;
using CommonTraceLog;

namespace ExternalChannel.Business
{
	public class CHN_OmnibeesImportClassifiers : ChannelImportClassifiersBase
	{
		#region Constructor
		/// <summary>
		/// A null or empty endpoint falls back to the static default URL as it stands when the
		/// instance is created.
		/// </summary>
		public CHN_OmnibeesImportClassifiers(string channelUser, string channelPassword, string channelHotelCode, string externalEndPoint)
			: base(channelUser, channelPassword, channelHotelCode, externalEndPoint)
		{
			this.UrlOmnibeesGetClassifiers = string.IsNullOrEmpty(externalEndPoint) ? UrlOmnibeesGetClassifiersDefault : externalEndPoint;
		}
		#endregion //Constructor


		#region External communication

		/// <summary>
		/// The request is stamped with the current local time and a fresh echo token. The result is
		/// true only when the post produced a response object, so a post that returns nothing
		/// counts as no communication.
		/// </summary>
		protected override bool ClassifiersRetrieveCommunication(out object retrievalResponse, EPostType postType)
		{
			retrievalResponse = null;

			ChannelsRQ clasifiersRQ = new ChannelsRQ();
			//Create request message
			clasifiersRQ.Version = 1.001m;
			clasifiersRQ.TimeStamp = DateTime.Now;
			// A new GUID per call, rendered by GuidExt.ToHex.
			clasifiersRQ.EchoToken = GuidExt.ToHex(Guid.NewGuid());

			//Send and receive http post
			string responseStr;
			ECode eCode = ECode.None;
			bool bIsOk = HTTPPost(UrlOmnibeesGetClassifiers, clasifiersRQ, postType, out retrievalResponse, out responseStr, out eCode);

			return retrievalResponse != null;
		}

		#endregion //External communication


		#region Protected methods

		/// <summary>
		/// Static and settable, so changing it affects every instance constructed afterwards in the
		/// process.
		/// </summary>
		private static string _urlOmnibeesGetClassifiersDefault = "https://pms.omnibees.com/OTA2014A/almevo/PullWebService.asmx";
		public static string UrlOmnibeesGetClassifiersDefault
		{
			get { return _urlOmnibeesGetClassifiersDefault; }
			set { _urlOmnibeesGetClassifiersDefault = value; }
		}

		protected string UrlOmnibeesGetClassifiers { get; set; }

		#endregion //Protected methods

		#region Serializer

		/// <summary>
		/// Parses the raw reply as XML and finds the ChannelsRS element through the inherited
		/// GetBodyElement. Only that element is deserialized, so the surrounding SOAP envelope
		/// never reaches the XmlSerializer. Malformed text makes LoadXml throw. A missing element
		/// returns null.
		/// </summary>
		protected override object DeserializeObject(string responseObj, EPostType postType)
		{
			XmlDocument xmlResponseDocument = new XmlDocument();
			xmlResponseDocument.LoadXml(responseObj);

			XmlNode bodyNode = null;
			object responseObject = null;
			XmlSerializer deSerializer = null;

			//Select the message and the node
			if (postType == EPostType.ChannelSourcesRQ)
			{
				deSerializer = new XmlSerializer(typeof(ChannelsRS));
				bodyNode = this.GetBodyElement("ChannelsRS", xmlResponseDocument);
			}

			//Deserialize the node
			UTF8Encoding encoding = new UTF8Encoding();
			if (deSerializer != null && bodyNode != null)
			{
				// The element's outer XML is re-encoded as UTF-8 bytes so the serializer reads it
				// as a standalone document rooted at ChannelsRS.
				MemoryStream ms = new MemoryStream(encoding.GetBytes(bodyNode.OuterXml));
				XmlTextWriter textWriter = new XmlTextWriter(ms, Encoding.UTF8);
				responseObject = deSerializer.Deserialize(ms);
			}

			return responseObject;
		}

		/// <summary>
		/// Serializes the request, reloads it as an XmlDocument to take the root ChannelsRQ
		/// element, and embeds that element's outer XML in a SOAP body under a credentials header.
		/// </summary>
		protected override string SerializeObject(object requestObj, EPostType postType)
		{
			string sRequestBody = string.Empty;
			XmlSerializer serializer = null;
			XmlDocument xmlRequestDocument = new XmlDocument();
			XmlNode bodyNode = null;

			if (postType == EPostType.ChannelSourcesRQ)
				serializer = new XmlSerializer(typeof(ChannelsRQ));

			if (serializer != null)
			{
				MemoryStream ms = new MemoryStream();
				serializer.Serialize(ms, requestObj);
				// Rewinds the stream so the reader starts at the beginning of what was just
				// written.
				ms.Position = 0;

				StreamReader sr = new StreamReader(ms);
				string myStr = sr.ReadToEnd();

				xmlRequestDocument.LoadXml(myStr);

				if (postType == EPostType.ChannelSourcesRQ)
					bodyNode = xmlRequestDocument["ChannelsRQ"];

				if (bodyNode != null)
				{
					//The message with headers
					sRequestBody = "<soapenv:Envelope " +
									"xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
									"  <soapenv:Header>" +
									"    <OmnibeesCredentials xmlns=\"http://connectors.omnibees.com/\">" +
									"    <UserCode>" + SecurityElement.Escape(this.ChannelHotelCode) + "</UserCode>" +
									"     <UserName>" + SecurityElement.Escape(this.ChannelHotelCode) + "</UserName>" +
									"     <UserPassword>" + SecurityElement.Escape(this.ChannelPassCommunication) + "</UserPassword>" +
									"   </OmnibeesCredentials>" +
									"   </soapenv:Header>" +
									"  <soapenv:Body> " +
									bodyNode.OuterXml +
									" </soapenv:Body>" +
									"  </soapenv:Envelope> ";

				}
			}

			return sRequestBody;
		}

		/// <summary>
		/// Turns a ChannelsRS back into XML text for the log built by
		/// ClassifiersRetrieveInformation.
		/// </summary>
		protected virtual string CreateChannelResponseSerializer(object responseObj)
		{
			XmlSerializer serializer = null;
			serializer = new XmlSerializer(typeof(ChannelsRS));

			MemoryStream ms = new MemoryStream();
			serializer.Serialize(ms, responseObj);
			ms.Position = 0;
			StreamReader sr = new StreamReader(ms);
			string responseXmlMessage = sr.ReadToEnd();

			return responseXmlMessage;
		}

		#endregion //Serializer

		#region Biz Rule

		/// <summary>
		/// Returns true only when a response exists, carries no Errors and has a Channels
		/// collection. Channels with null or empty names are skipped. Each remaining channel is
		/// appended as an entry keyed by its UID string, so repeated calls accumulate entries. The
		/// cast requires ChannelOriginList to be a List&lt;DropDownElement&gt;.
		/// </summary>
		protected override bool ProcessChannelResponse(object retrievalResponse, EPostType postType)
		{
			bool process = false;

			ChannelsRS channelsRS = (ChannelsRS)retrievalResponse;
			//Process the response
			if (channelsRS != null && channelsRS.Errors == null && channelsRS.Channels != null)
			{
				process = true;
				foreach (Channel channelSourcesType in channelsRS.Channels.Where(x => !string.IsNullOrEmpty(x.Name)))
				{
					((System.Collections.Generic.List<DropDownElement>)ChannelOriginList).Add(new DropDownElement { Key = channelSourcesType.UID.ToString(), Value = channelSourcesType.Name });
				}
			}
			return process;
		}

		#endregion  //Biz Rule

		#region Public methods

		/// <summary>
		/// Runs the retrieval and returns a log: a header plus the response XML when a reply
		/// arrived, otherwise "No external communication". It does not fill ChannelOriginList
		/// itself.
		/// </summary>
		public virtual string ClassifiersRetrieveInformation(EPostType postType)
		{
			string messageLog = string.Empty;

			object retrievalResponse = null;
			bool isOk = false;
			try
			{
				isOk = this.ClassifiersRetrieveCommunication(out retrievalResponse, postType);
			}
			catch (Exception ex)
			{
				GeneralLog.TraceError("Exception while 'ClassifiersRetrieveCommunication' from ExternalChannel: ", ex);
				// Any failure during communication is logged and resurfaces wrapped in
				// ChannelCommunicationException, carrying the full exception text as its message.
				throw new ChannelCommunicationException(ex.ToString(), ex);
			}

			if (isOk)
			{
				try
				{
					messageLog += "Channel response \n";
					messageLog += "\n" + this.CreateChannelResponseSerializer(retrievalResponse);
					messageLog += "\n\n";
				}
				catch (Exception ex)
				{
					GeneralLog.TraceError("Unexpected error: ", ex);
					throw ex;
				}
			}
			else
				messageLog += "No external communication";


			return messageLog;
		}

		#endregion // Public methods
	}
}
