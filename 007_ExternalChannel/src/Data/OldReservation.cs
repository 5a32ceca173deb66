/*
 * Records a previously logged reservation with its NH and PMS identifiers, and splits an NH code
 * of the form number/year into a numeric ReseCode and ReseYear. Codes that are null, empty or lack
 * a slash leave both at zero.
 */
namespace ExternalChannel.Data
{
	public class OldReservation
    {

        public OldReservation(global::System.Guid logGeneralReservationCode, global::System.Guid logReservationCode, global::System.String nhReseCode, global::System.String pmsReseId)
        {
            this.LogGeneralReservationCode = logGeneralReservationCode;
            this.LogReservationCode = logReservationCode;
            this.NHReseCode = nhReseCode;
            this.PMSReseId = pmsReseId;

            if (!string.IsNullOrEmpty(nhReseCode))
            {
                if (nhReseCode.IndexOf('/') >= 0)
                {
                    string[] resData = nhReseCode.Split('/');

                    // TryParse yields zero on failure, so "12A/2020" gives ReseCode 0 but ReseYear
                    // 2020; text after a second slash is ignored, so "5/2021/x" yields 5 and 2021.
                    long.TryParse(resData[0], out _reseCode);
                    int.TryParse(resData[1], out _reseYear);
                }
            }
        }

        private long _reseCode;
        public long ReseCode
        {
            get { return _reseCode; }
        }

        private int _reseYear;
        public int ReseYear
        {
            get { return _reseYear; }
        }

        public string PMSReseId { get; set; }

        public string NHReseCode { get; set; }


        public System.Guid LogGeneralReservationCode { get; set; }
        public System.Guid LogReservationCode { get; set; }
    }
}
