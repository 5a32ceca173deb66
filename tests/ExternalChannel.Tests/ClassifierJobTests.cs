/*
 * Runs each classifier job once for a hotel written by ClassifierSeed, with a ChannelListener
 * standing in for every remote endpoint. Calls reach the listener by three routes: the PMS calls
 * through the base address given to Echn.Create, the channel calls through hotel-channel URLs
 * added with SpecificUrl, and the cloud PMS through the group's nhcl_endp. Each test registers its
 * replies before running the job. It then parses the recorded request bodies as XML and queries
 * the rows the job wrote. ClassifierSeed.Dispose removes those rows together with the seeded ones,
 * so a test leaves nothing behind.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DataObjects;
using ExternalChannel.Data;
using ExternalChannel.Tests.Support;
using ExternalChannelsCommon;
using Xunit;

namespace ExternalChannel.Tests
{
    /// <summary>
    /// The classifier jobs of the service (ExportClassifiers, MappingsRetrieve,
    /// PlanningSynchronizationRetrieve, ExportClassifiersDataToChannels), each run through
    /// ExternalChannelCommunication as ECHNService runs it, for one hotel of a service identifier
    /// of the test's own.
    /// </summary>
    public class ClassifierJobTests
    {
        [Fact]
        public void ExportClassifiersSendsThePmsRoomTypesToEgdsAndMarksTheRequestExported()
        {
            // The seed's default exportClassifiers true stores htls_cexp '1' on the hotel channel.
            using (var listener = new ChannelListener())
            using (var seed = new ClassifierSeed(EChannelType.EGDS, EHotelType.AlmeVoPMS))
            {
                var echn = Echn.Create(listener.BaseUrl);
                // Sends the channel's classifier message to the listener instead of the channel
                // type's default URL.
                seed.SpecificUrl(EUrlType.SendClassifiers, listener.BaseUrl + "egdsClassifiers");
                // Uses the real clock rather than a fixed one. The export request is stamped one
                // minute earlier, so it falls before the time the job runs with.
                DateTime now = DateTime.Now;
                // Asks for room types only. "PMS-RQ-1" is the PMS request identifier stored with
                // the export request.
                new CWNHExportedClassifiers().InsertClassifiersExportRequest(seed.HotelCode, new[] { EClassifiersType.RoomTypes }, null, "PMS-RQ-1", now.AddMinutes(-1));
                // The PMS returns two room types. The channel message must list them in the same
                // order, as DBL=Double room then SUI=Suite.
                listener.Replies["GetHotelsCompleteData"] = Soap("<GetHotelsCompleteDataResponse xmlns='http://www.AlmeVo.com/'><GetHotelsCompleteDataResult>" +
                    "<StatusCode>0</StatusCode><HotelsSuccessfully><ResponseCompleteData><RoomTypesList>" +
                    "<RoomType><RoomTypeCode>DBL</RoomTypeCode><RoomTypeDescription>Double room</RoomTypeDescription></RoomType>" +
                    "<RoomType><RoomTypeCode>SUI</RoomTypeCode><RoomTypeDescription>Suite</RoomTypeDescription></RoomType>" +
                    "</RoomTypesList></ResponseCompleteData></HotelsSuccessfully></GetHotelsCompleteDataResult></GetHotelsCompleteDataResponse>");
                listener.Replies["egdsClassifiers"] = Soap("<OTA_HotelDescriptiveContentNotifRS xmlns='http://www.opentravel.org/OTA/2003/05'><Success/></OTA_HotelDescriptiveContentNotifRS>");

                echn.ExportClassifiers(now, seed.ServiceIdentifier);

                // The PMS is asked for the PMS hotel code, in an element named hotelCode.
                var pms = XDocument.Parse(listener.Requests.Single(r => r.SoapAction == "http://www.AlmeVo.com/GetHotelsCompleteData").Body);
                Assert.Equal(seed.HotelCode, pms.Descendants(AlmeVo + "hotelCode").Single().Value);
                var sent = XDocument.Parse(listener.Requests.Single(r => r.Path.EndsWith("/egdsClassifiers")).Body);
                // Toward the channel the hotel is identified by its channel code (echn_htls), not
                // the PMS code.
                Assert.Equal(seed.ChannelHotelCode, (string)sent.Descendants(Ota + "HotelDescriptiveContents").Single().Attribute("HotelCode"));
                Assert.Equal(new[] { "DBL=Double room", "SUI=Suite" },
                    sent.Descendants(Ota + "RoomTypesClassifier").Descendants(Ota + "RoomType").Select(x => (string)x.Attribute("value") + "=" + (string)x.Attribute("name")).ToArray());
                // The export is recorded twice: per hotel channel in TWNH_CEXD and per hotel in
                // TWNH_CEXP. The TWNH_CEXP row must be Exported, have cexp_done set and have
                // cexp_ding cleared.
                Assert.Equal((int)EExportRequestStatus.Exported, Convert.ToInt32(Echn.Column("select cexd_stat from twnh_cexd where echh_id = :id", ParameterCollection.Set("id", seed.HotelChannelId.ToByteArray())).Single()));
                Assert.Equal((int)EExportRequestStatus.Exported, Convert.ToInt32(Echn.Column("select cexp_stat from twnh_cexp where hote_id = :id and cexp_done is not null and cexp_ding is null", ParameterCollection.Set("id", seed.HotelId.ToByteArray())).Single()));
            }
        }

        [Fact]
        public void ExportClassifiersSendsThePmsEntitiesToEgdsAlsoThoseWithoutOperators()
        {
            using (var listener = new ChannelListener())
            using (var seed = new ClassifierSeed(EChannelType.EGDS, EHotelType.AlmeVoPMS))
            {
                var echn = Echn.Create(listener.BaseUrl);
                seed.SpecificUrl(EUrlType.SendClassifiers, listener.BaseUrl + "egdsClassifiers");
                DateTime now = DateTime.Now;
                // Asks for entities only. The complete-data reply below is therefore empty, and
                // entities come from the separate FindEntities call.
                new CWNHExportedClassifiers().InsertClassifiersExportRequest(seed.HotelCode, new[] { EClassifiersType.Entities }, null, "PMS-RQ-2", now.AddMinutes(-1));
                listener.Replies["GetHotelsCompleteData"] = Soap("<GetHotelsCompleteDataResponse xmlns='http://www.AlmeVo.com/'><GetHotelsCompleteDataResult>" +
                    "<StatusCode>0</StatusCode><HotelsSuccessfully><ResponseCompleteData/></HotelsSuccessfully></GetHotelsCompleteDataResult></GetHotelsCompleteDataResponse>");
                // Two entities: TTOO with one operator, C1, and DIRECT with none.
                listener.Replies["FindEntities"] = Soap("<FindEntitiesResponse xmlns='http://www.AlmeVo.com/'><FindEntitiesResult><StatusCode>0</StatusCode><Entities>" +
                    "<ResponseEntity><EntityCode>TTOO</EntityCode><EntityDescription>Tour operator</EntityDescription><Operators>" +
                    "<DtoOperator><OperatorCode>C1</OperatorCode><OperatorDescription>Summer contract</OperatorDescription></DtoOperator></Operators></ResponseEntity>" +
                    "<ResponseEntity><EntityCode>DIRECT</EntityCode><EntityDescription>Direct client</EntityDescription></ResponseEntity>" +
                    "</Entities></FindEntitiesResult></FindEntitiesResponse>");
                listener.Replies["egdsClassifiers"] = Soap("<OTA_HotelDescriptiveContentNotifRS xmlns='http://www.opentravel.org/OTA/2003/05'><Success/></OTA_HotelDescriptiveContentNotifRS>");

                echn.ExportClassifiers(now, seed.ServiceIdentifier);

                var sent = XDocument.Parse(listener.Requests.Single(r => r.Path.EndsWith("/egdsClassifiers")).Body);
                // The empty operator list after "DIRECT=Direct client:" shows that an entity
                // without operators is still sent.
                Assert.Equal(new[] { "TTOO=Tour operator:C1", "DIRECT=Direct client:" },
                    sent.Descendants(Ota + "Entity").Select(x => (string)x.Attribute("value") + "=" + (string)x.Attribute("name") + ":" +
                        string.Join(",", x.Descendants(Ota + "Operator").Select(o => (string)o.Attribute("value")))).ToArray());
            }
        }

        [Fact]
        public void ExportClassifiersAsksTheCloudPmsForItsAgenciesAndSendsThemToEgds()
        {
            using (var listener = new ChannelListener())
            using (var seed = new ClassifierSeed(EChannelType.EGDS, EHotelType.AlmeVoCloudPMS))
            {
                var echn = Echn.Create(listener.BaseUrl);
                // The cloud PMS endpoint and credentials live on the group row. Pointing nhcl_endp
                // at the listener's cloud path routes the nomenclature calls there.
                Echn.Execute("update twnh_grup set nhcl_endp = :endp, nhcl_user = 'cu', nhcl_pass = 'cp' where grup_id = :id",
                    ParameterCollection.Set("endp", listener.BaseUrl + "cloud").Add("id", seed.GroupId.ToByteArray()));
                seed.SpecificUrl(EUrlType.SendClassifiers, listener.BaseUrl + "egdsClassifiers");
                DateTime now = DateTime.Now;
                new CWNHExportedClassifiers().InsertClassifiersExportRequest(seed.HotelCode, new[] { EClassifiersType.Agencies }, null, "PMS-RQ-1", now.AddMinutes(-1));
                // Cloud PMS reply in its own namespace, with one agency, A1, under the Agencies
                // nomenclature.
                listener.Replies["GetNomenclatures"] = Soap("<NomenclatureRequest xmlns='https://AlmeVo/Web/Services/'><Nomenclatures><KeyValueIDCollectionResponseOfNomenclatureID><ID>Agencies</ID><Items>" +
                    "<KeyValueResponseOfNomenclatureID><Key>A1</Key><Value>Agency one</Value><Children /></KeyValueResponseOfNomenclatureID>" +
                    "</Items></KeyValueIDCollectionResponseOfNomenclatureID></Nomenclatures><Errors /></NomenclatureRequest>");
                listener.Replies["egdsClassifiers"] = Soap("<OTA_HotelDescriptiveContentNotifRS xmlns='http://www.opentravel.org/OTA/2003/05'><Success/></OTA_HotelDescriptiveContentNotifRS>");

                echn.ExportClassifiers(now, seed.ServiceIdentifier);

                var asked = listener.Requests.Where(r => r.SoapAction == "https://AlmeVo/Web/Services/GetNomenclatures").Select(r => r.Body).ToList();
                // Only the requested classifier type is asked for: exactly one Agencies request
                // and no Entities request.
                Assert.Single(asked, b => b.Contains("<NomenclatureID>Agencies</NomenclatureID>"));
                Assert.DoesNotContain(asked, b => b.Contains("<NomenclatureID>Entities</NomenclatureID>"));
                var sent = XDocument.Parse(listener.Requests.Single(r => r.Path.EndsWith("/egdsClassifiers")).Body);
                Assert.Equal(new[] { "A1=Agency one" },
                    sent.Descendants(Ota + "AgenciesClassifiers").Descendants(Ota + "Agency").Select(x => (string)x.Attribute("value") + "=" + (string)x.Attribute("name")).ToArray());
            }
        }

        [Fact]
        public void MappingsRetrieveStoresTheEgdsRoomRatesSendsThemToThePmsAndConfirmsToTheChannel()
        {
            using (var listener = new ChannelListener())
            using (var seed = new ClassifierSeed(EChannelType.EGDS, EHotelType.AlmeVoPMS))
            {
                var echn = Echn.Create(listener.BaseUrl);
                // Two channel URLs: one to fetch the channel's room and rate list and one to
                // confirm receiving it.
                seed.SpecificUrl(EUrlType.AskMappings, listener.BaseUrl + "egdsMappings");
                seed.SpecificUrl(EUrlType.ConfirmMappings, listener.BaseUrl + "egdsMappingsConfirm");
                // One channel room/rate pair, CH-DBL/CH-BAR, whose TPA mapping points to PMS room
                // DBL and PMS rate BAR. TransactionIdentifier TX-77 must come back in the
                // confirmation.
                listener.Replies["egdsMappings"] = Soap("<OTA_HotelRoomListRS xmlns='http://www.opentravel.org/OTA/2003/05' TransactionIdentifier='TX-77'><Success/><HotelRoomLists>" +
                    "<HotelRoomList HotelCode='" + seed.ChannelHotelCode + "'><RoomStays><RoomStay>" +
                    "<RoomTypes><RoomType RoomID='CH-DBL'><RoomDescription Name='Channel double'/></RoomType></RoomTypes>" +
                    "<RatePlans><RatePlan RatePlanCode='CH-BAR' RatePlanName='Best rate'/></RatePlans>" +
                    "<TPA_Extensions><TPAMapping ID='AlmeVo'><RoomRateMapping RoomTypeCode='DBL' RoomTypeName='Double room' PriceRateCode='BAR' PriceRateName='Bar rate' RatePlanCode='BedBreakfast' ExportRestrictions='false'/></TPAMapping></TPA_Extensions>" +
                    "</RoomStay></RoomStays></HotelRoomList></HotelRoomLists></OTA_HotelRoomListRS>");
                listener.Replies["egdsMappingsConfirm"] = Soap("<OTA_HotelRoomListRS xmlns='http://www.opentravel.org/OTA/2003/05'><Success/></OTA_HotelRoomListRS>");
                listener.Replies["UpdateChannelMappings"] = Soap("<UpdateChannelMappingsResponse xmlns='http://www.AlmeVo.com/'><UpdateChannelMappingsResult><StatusCode>0</StatusCode></UpdateChannelMappingsResult></UpdateChannelMappingsResponse>");
                listener.Replies["UpdateChannelServiceMappings"] = Soap("<UpdateChannelServiceMappingsResponse xmlns='http://www.AlmeVo.com/'><UpdateChannelServiceMappingsResult><StatusCode>0</StatusCode></UpdateChannelServiceMappingsResult></UpdateChannelServiceMappingsResponse>");

                echn.MappingsRetrieve(DateTime.Now, seed.ServiceIdentifier);

                var asked = XDocument.Parse(listener.Requests.Single(r => r.Path.EndsWith("/egdsMappings")).Body);
                Assert.Equal(seed.ChannelHotelCode, (string)asked.Descendants(Ota + "HotelRoomList").Single().Attribute("HotelCode"));
                // The stored mapping joins channel codes to PMS codes. ExportRestrictions='false'
                // is stored as ecrtp_exre 0, and newh_mope is expected as 2.
                Assert.Equal(new[] { "CH-DBL|CH-BAR|DBL|BAR|2|0" }, Echn.Column("select echn_ecrt || '|' || echn_ecrp || '|' || newh_roty || '|' || newh_rate || '|' || newh_mope || '|' || ecrtp_exre from twnh_ecrtp where echh_id = :id",
                    ParameterCollection.Set("id", seed.HotelChannelId.ToByteArray())).Select(v => v.ToString()).ToArray());
                var pms = XDocument.Parse(listener.Requests.Single(r => r.SoapAction == "http://www.AlmeVo.com/UpdateChannelMappings").Body);
                Assert.Equal(seed.HotelCode, pms.Descendants(AlmeVo + "HotelCode").Single().Value);
                // The hotel channel id is sent as 32 hex digits without dashes, the Guid "N"
                // format.
                Assert.Equal(seed.HotelChannelId.ToString("N"), pms.Descendants(AlmeVo + "HotelChannelId").Single().Value);
                var mapping = pms.Descendants(AlmeVo + "RqChannelMapping").Single();
                // Availability and prices are sent as exported; restrictions follow the channel's
                // false.
                Assert.Equal(new[] { "DBL", "BAR", "BedBreakfast", "true", "true", "false" },
                    new[] { "RoomTypeCode", "PriceRateCode", "RatePlanCode", "ExportAvailability", "ExportPrices", "ExportRestrictions" }.Select(n => mapping.Element(AlmeVo + n).Value).ToArray());
                var confirmation = XDocument.Parse(listener.Requests.Single(r => r.Path.EndsWith("/egdsMappingsConfirm")).Body);
                // The confirmation echoes the channel's TX-77 and reports Success inside UniqueID.
                Assert.Equal("TX-77", (string)confirmation.Descendants(Ota + "OTA_HotelRoomListRQ").Single().Attribute("TransactionIdentifier"));
                Assert.Single(confirmation.Descendants(Ota + "UniqueID").Descendants(Ota + "Success"));
            }
        }

        [Fact]
        public void PlanningSynchronizationStoresTheResynchronizationAvailProAsksForAsAnExportRequest()
        {
            // exportClassifiers false writes htls_cexp '0'. exportPrices true writes '1' to both
            // htls_expo and enti_pric.
            using (var listener = new ChannelListener())
            using (var seed = new ClassifierSeed(EChannelType.AvailPro, EHotelType.AlmeVoPMS, exportClassifiers: false, exportPrices: true))
            {
                var echn = Echn.Create(listener.BaseUrl);
                seed.SpecificUrl(EUrlType.PlanningSynchronization, listener.BaseUrl + "availProPlanning");
                // AvailPro answers in plain XML, not SOAP: a resynchronization of 2027-03-10 to
                // 2027-03-20 for this hotel.
                listener.Replies["availProPlanning"] = "<?xml version='1.0' encoding='utf-8'?><message><inventoryUpdate hotelId='" + seed.ChannelHotelCode + "' resynch='true' wholePlanning='false'>" +
                    "<period from='2027-03-10T00:00:00' to='2027-03-20T00:00:00'/></inventoryUpdate></message>";

                echn.PlanningSynchronizationRetrieve(DateTime.Now, seed.ServiceIdentifier);

                var asked = XDocument.Parse(listener.Requests.Single(r => r.Path.EndsWith("/availProPlanning")).Body);
                // The request authenticates with the echn_user the seed stores, chnuser.
                Assert.Equal("chnuser", (string)asked.Root.Element("authentication").Attribute("login"));
                Assert.Equal(seed.ChannelHotelCode, (string)asked.Root.Element("inventoryUpdate").Attribute("hotelId"));
                ParameterCollection echh = ParameterCollection.Set("id", seed.HotelChannelId.ToByteArray());
                // The synchronization row for that period; its exsy_pmsi is what the export
                // request must share.
                string synchronization = Echn.Column("select exsy_pmsi from twnh_exsy where echh_id = :id and exsy_from = '2027-03-10' and exsy_to = '2027-03-20'", echh).Single().ToString();
                // Exactly one export request for the same period, of type Prices, with exrq_mhis
                // '0' and the same PMS identifier as the synchronization row.
                Assert.Equal(new[] { synchronization + "|" + (int)EExportElementType.Prices },
                    Echn.Column("select exrq_pmsi || '|' || exhh_type from twnh_exhh exhh join twnh_exrq exrq on exrq.exrq_id = exhh.exrq_id where exhh.echh_id = :id and exrq.exrq_from = '2027-03-10' and exrq.exrq_to = '2027-03-20' and exrq.exrq_mhis = '0'", echh)
                        .Select(v => v.ToString()).ToArray());
            }
        }

        [Fact]
        public void ExportClassifiersDataToChannelsCreatesTheMissingSynXisProfileAndStoresItsCrsCode()
        {
            using (var listener = new ChannelListener())
            using (var seed = new ClassifierSeed(EChannelType.SynxisHTNG, EHotelType.AlmeVoPMS))
            {
                var echn = Echn.Create(listener.BaseUrl);
                // The seed writes claf_levl 0, so the level is raised to Hotel for this job.
                Echn.Execute("update twnh_echh set claf_levl = :level where echh_id = :id", ParameterCollection.Set("level", (int)EClassifierLevel.Hotel).Add("id", seed.HotelChannelId.ToByteArray()));
                seed.SpecificUrl(EUrlType.FindProfile, listener.BaseUrl + "synxisFind");
                seed.SpecificUrl(EUrlType.CreateProfile, listener.BaseUrl + "synxisCreate");
                seed.SpecificUrl(EUrlType.UpdateProfile, listener.BaseUrl + "synxisUpdate");
                // Entity code made unique per seed by the hotel code.
                string entity = "E" + seed.HotelCode;
                // The PMS data is stored as JSON keyed by entity code. Description and
                // ComercialInformation.Email are expected in the profile the job creates.
                new CWNHExportedClassifiers().InsertClassifiersWithPMSInformation(seed.HotelChannelId, new System.Collections.Generic.Dictionary<string, string>
                {
                    { entity, "{\"Code\":\"" + entity + "\",\"Description\":\"Travel agency\",\"ComercialInformation\":{\"Email\":\"desk@agency.test\",\"AddressCity\":\"Lisbon\"}}" }
                });
                // The profile lookup reports that no company was found. The job must therefore
                // create the profile rather than update it, which is why no synxisUpdate call is
                // expected.
                listener.Replies["synxisFind"] = Soap12("<OTA_ProfileReadRS xmlns='http://www.opentravel.org/OTA/2003/05'><Errors><Error Type='3' Code='3' ShortText='Error No Company Found'/></Errors></OTA_ProfileReadRS>");
                // SOAP 1.2 reply carrying CRS-881, which the job stores as the entity's channel
                // code.
                listener.Replies["synxisCreate"] = Soap12("<OTA_ProfileCreateRS xmlns='http://www.opentravel.org/OTA/2003/05'><Success/><UniqueID Type='4' ID='CRS-881' ID_Context='CRS'/></OTA_ProfileCreateRS>");

                echn.ExportClassifiersDataToChannels(DateTime.Now, seed.ServiceIdentifier);

                var read = XDocument.Parse(listener.Requests.Single(r => r.Path.EndsWith("/synxisFind")).Body);
                var readId = read.Descendants(Ota + "UniqueID").Single();
                Assert.Equal(entity, (string)readId.Attribute("ID"));
                // The lookup names the entity by its code and the hotel by its channel code.
                Assert.Equal(seed.ChannelHotelCode, (string)readId.Element(Ota + "CompanyName").Attribute("Code"));
                var create = XDocument.Parse(listener.Requests.Single(r => r.Path.EndsWith("/synxisCreate")).Body);
                // Picks the CompanyName under CompanyInfo, which carries the entity description
                // from the JSON.
                Assert.Equal("Travel agency", create.Descendants(Ota + "CompanyName").Single(x => x.Parent.Name == Ota + "CompanyInfo").Value);
                Assert.Equal("desk@agency.test", create.Descendants(Ota + "Email").Single().Value);
                Assert.Empty(listener.Requests.Where(r => r.Path.EndsWith("/synxisUpdate")));
                // TWNH_EXEN holds CRS-881 with the Exported state.
                Assert.Equal(new[] { "CRS-881|" + (int)WebBusiness.Objects.EExportClassifiersState.Exported },
                    Echn.Column("select echn_eccd || '|' || exen_stat from twnh_exen where echh_id = :id", ParameterCollection.Set("id", seed.HotelChannelId.ToByteArray())).Select(v => v.ToString()).ToArray());
            }
        }

        /// <summary>
        /// XML namespaces of the PMS service and of OTA messages, used to find elements in the
        /// recorded bodies.
        /// </summary>
        static readonly XNamespace AlmeVo = "http://www.AlmeVo.com/", Ota = "http://www.opentravel.org/OTA/2003/05";

        static string Soap12(string body)
        {
            // SOAP 1.2 envelope, used for the SynXis profile replies.
            return "<?xml version='1.0' encoding='utf-8'?><soap:Envelope xmlns:soap='http://www.w3.org/2003/05/soap-envelope'><soap:Body>" + body + "</soap:Body></soap:Envelope>";
        }

        static string Soap(string body)
        {
            // SOAP 1.1 envelope, used for the PMS and EGDS replies.
            return "<?xml version='1.0' encoding='utf-8'?><soap:Envelope xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'><soap:Body>" + body + "</soap:Body></soap:Envelope>";
        }
    }

    /// <summary>
    /// One group, hotel (valid: hote_vali = 1) and hotel channel, the hotel assigned to a service
    /// identifier of its own (TWNH_SVHO), and a default configuration row for the channel type, with
    /// the columns the service reads; these rows and the ones the jobs write for them are removed
    /// on Dispose.
    /// </summary>
    sealed class ClassifierSeed : IDisposable
    {
        /// <summary>
        /// Fresh ids for each seed; Dispose deletes by these ids.
        /// </summary>
        public readonly Guid GroupId = Guid.NewGuid(), HotelId = Guid.NewGuid(), HotelChannelId = Guid.NewGuid(), ConfigurationId = Guid.NewGuid();
        /// <summary>
        /// All three codes share the same eight hex characters taken from HotelId.
        /// </summary>
        public readonly string HotelCode, ChannelHotelCode, ServiceIdentifier;

        // The enum and count columns that HotelChannel.GetHotelChannelFromRec reads without a null
        // check; the back office stores each of them.
        static readonly string[] EchhNumbers =
        {
            "expo_avail", "ecsy_ecms", "ecsy_ecor", "errp_actn", "ertp_actn", "echh_vouch", "echh_reex", "echh_tax", "echh_ftax",
            "echh_twvr", "echh_twmv", "echh_trag", "echh_comp", "echh_paym", "rese_conf", "ecex_prty", "ecex_lsty", "echh_rofe",
            "echh_mdnw", "echh_grup", "echh_attm", "echh_syty", "echh_semm", "echh_adds", "echh_aitx", "echh_anpr", "echh_fety",
            "echh_ormm", "echh_utax", "echh_uftx", "echh_gdoc", "echh_ccit", "echh_reco", "echh_geml", "echh_aidv", "echh_prty",
            "echh_uttx", "echh_ttax", "echh_uosv", "echh_rosv", "echh_refe", "echh_udcm", "echh_rocc", "claf_levl", "eren_actn",
            "apen_umap", "echh_uccm", "echh_spay", "echh_gpri", "echh_payr"
        };

        /// <summary>
        /// Configuration columns of TWNH_CHCF, each written as 30000 in the seeded row.
        /// </summary>
        static readonly string[] ChcfTimeouts =
        {
            "pres_tout", "cres_tout", "pres_cout", "avai_tout", "avai_mday", "avai_mblq", "rest_tout", "rest_mday", "rest_mblq",
            "pric_tout", "pric_mday", "pric_mblq", "comm_retr", "expo_asyn", "cpro_tout", "upro_tout", "fpro_tout", "gcla_tout",
            "sync_tout", "clas_tout", "mapg_tout", "mapc_tout", "gsum_tout", "gser_tout"
        };

        public ClassifierSeed(EChannelType channelType, EHotelType hotelType, bool exportClassifiers = true, bool exportPrices = false)
        {
            // Example: a HotelId starting 3f2a9c10 gives HotelCode H3f2a9c10, ChannelHotelCode
            // C3f2a9c10 and ServiceIdentifier CLS-3f2a9c10.
            string unique = HotelId.ToString("N").Substring(0, 8);
            HotelCode = "H" + unique;
            ChannelHotelCode = "C" + unique;
            ServiceIdentifier = "CLS-" + unique;
            Echn.Execute("insert into twnh_grup (grup_id, grup_code, grup_name, grup_pass) values (:id, :code, :name, :pass)",
                ParameterCollection.Set("id", GroupId.ToByteArray()).Add("code", "G" + unique).Add("name", "Group " + unique).Add("pass", "gpass"));
            // The hotel type is stored as the enum's char value. hote_vali 1 is the valid flag
            // named in the class summary.
            Echn.Execute("insert into twnh_hote (hote_id, grup_id, hote_code, hote_name, hote_stat, hote_vali, hote_type) values (:id, :grup, :code, :name, '1', 1, :type)",
                ParameterCollection.Set("id", HotelId.ToByteArray()).Add("grup", GroupId.ToByteArray()).Add("code", HotelCode).Add("name", "Hotel " + unique).Add("type", ((char)hotelType).ToString()));
            // Assigns the hotel to its own service identifier, so a job run for ServiceIdentifier
            // reaches this hotel.
            Echn.Execute("insert into twnh_svho (svho_id, hote_id, serv_id) values (:id, :hote, :serv)",
                ParameterCollection.Set("id", Guid.NewGuid().ToByteArray()).Add("hote", HotelId.ToByteArray()).Add("serv", ServiceIdentifier));
            // The column list and the value list are both built from EchhNumbers, giving one "0"
            // per column so the two lists stay the same length. :expo is bound to both htls_expo
            // and enti_pric.
            Echn.Execute("insert into twnh_echh (echh_id, hote_id, echn_code, echn_htls, chho_name, echn_user, echn_pass, htls_acti, htls_cexp, htls_expo, enti_pric, htls_mail, echh_unic, "
                    + string.Join(", ", EchhNumbers) + ") values (:id, :hote, :chn, :htls, :chho, 'chnuser', 'chnpass', '1', :cexp, :expo, :expo, 'hotel@example.test', :unic, "
                    + string.Join(", ", EchhNumbers.Select(c => "0")) + ")",
                ParameterCollection.Set("id", HotelChannelId.ToByteArray()).Add("hote", HotelId.ToByteArray()).Add("chn", (int)channelType).Add("htls", ChannelHotelCode)
                    .Add("chho", "Channel hotel " + unique).Add("cexp", exportClassifiers ? "1" : "0").Add("expo", exportPrices ? "1" : "0").Add("unic", unique));
            // One configuration row for the channel type, found again only by ConfigurationId when
            // the seed is disposed.
            Echn.Execute("insert into twnh_chcf (chcf_id, echn_code, " + string.Join(", ", ChcfTimeouts) + ") values (:id, :chn, "
                    + string.Join(", ", ChcfTimeouts.Select(c => "30000")) + ")",
                ParameterCollection.Set("id", ConfigurationId.ToByteArray()).Add("chn", (int)channelType));
        }

        /// <summary>A URL of the hotel channel's own (TWNH_ECUR), which wins over the channel type's default.</summary>
        public void SpecificUrl(EUrlType type, string url)
        {
            // Each call adds a row; a second URL of the same type for the same hotel channel is a
            // separate row.
            Echn.Execute("insert into twnh_ecur (ecur_id, echh_id, ecur_type, ecur_url) values (:id, :echh, :type, :url)",
                ParameterCollection.Set("id", Guid.NewGuid().ToByteArray()).Add("echh", HotelChannelId.ToByteArray()).Add("type", (int)type).Add("url", url));
        }

        public void Dispose()
        {
            // Deletes dependent rows before the rows they hang on. TWNH_EXDD goes through its
            // TWNH_EXHH parents first, the hotel channel goes before the hotel, and the hotel
            // before the group. Tables keyed by hotel use HotelId, the others the hotel channel
            // id.
            ParameterCollection echh = ParameterCollection.Set("id", HotelChannelId.ToByteArray());
            ParameterCollection hote = ParameterCollection.Set("id", HotelId.ToByteArray());
            Echn.Execute("delete from twnh_cexd where echh_id = :id", echh);
            Echn.Execute("delete from twnh_cexp where hote_id = :id", hote);
            Echn.Execute("delete from twnh_exen where echh_id = :id", echh);
            Echn.Execute("delete from twnh_ecld where echh_id = :id", echh);
            Echn.Execute("delete from twnh_ecur where echh_id = :id", echh);
            Echn.Execute("delete from twnh_exdd where exhh_id in (select exhh_id from twnh_exhh where echh_id = :id)", echh);
            Echn.Execute("delete from twnh_exhh where echh_id = :id", echh);
            Echn.Execute("delete from twnh_exrq where hote_id = :id", hote);
            Echn.Execute("delete from twnh_exsy where echh_id = :id", echh);
            Echn.Execute("delete from twnh_ecrtp where echh_id = :id", echh);
            Echn.Execute("delete from twnh_ecsv where echh_id = :id", echh);
            Echn.Execute("delete from twnh_echh where echh_id = :id", echh);
            Echn.Execute("delete from twnh_svho where hote_id = :id", hote);
            Echn.Execute("delete from twnh_hote where hote_id = :id", hote);
            Echn.Execute("delete from twnh_grup where grup_id = :id", ParameterCollection.Set("id", GroupId.ToByteArray()));
            Echn.Execute("delete from twnh_chcf where chcf_id = :id", ParameterCollection.Set("id", ConfigurationId.ToByteArray()));
        }
    }
}
