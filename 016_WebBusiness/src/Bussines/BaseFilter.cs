/*
 * Turns request filters, sorting and paging into SQL fragments, bind parameters and an HTML pager.
 * SetFilterInfo parses a BaseFilter from a 'name-type-operator' descriptor and a text value,
 * converts the value into Value1 and marks the filter applied. FilterUtils.AddParam or
 * AddManualParam then adds the matching bind parameter to an IDbCommand. FilterCriterias
 * concatenates the filters' conditions, an ORDER BY clause and a ROW_NUMBER range. VisualInfo
 * derives the current and last page with ProcessThisRecord, fills its Pagination list with an
 * Update method and renders it with GeneratePagination. FilterUtils also reads typed columns from
 * IDataReader and renders values as SQL literals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using GalreNex;
using System.Data;
using System.Globalization;
 
namespace WebBusiness.Bussines
{
    /// <summary>
    /// Type a filter value is converted to and bound as. SetFilterDbType picks it from the letters
    /// S, I, F, D and G and falls back to String, so it never chooses Unknow.
    /// </summary>
    public enum DbFieldsType
    {
        Unknow,
        Integer,
        String,
        Date,
        Guid,
        Float
    };

    /// <summary>
    /// Sort request. GetFilterOrder() turns Column and Direction into an ORDER BY clause, and the
    /// constructor starts ColumnsList as an empty dictionary.
    /// </summary>
    public class VisualOrder
    {
        public string Column { get; set; }
        public FilterOrderDirection Direction { get; set; }
        public Dictionary<string, string> ColumnsList { get; set; } 

        public VisualOrder()
        {
            ColumnsList = new Dictionary<string, string>();
        }
    }

    /// <summary>
    /// One pager button: info is its label, href is the page number passed to SetRequestingPage,
    /// selected marks the current page, and enabled false renders it without a click handler.
    /// </summary>
    public class VisualPagination
    {
        public bool enabled { get; set; }
        public bool selected { get; set; }
        public string info { get; set; }
        public long href { get; set; }

        public VisualPagination(string inf, long refe, bool sel = false, bool ena = true)
        {
            info = inf;
            href = refe;
            selected = sel;
            enabled = ena;
        }
    }

    /// <summary>
    /// Paging state for a result list. RecordsByPage and RequestingPage come from the request, and
    /// ProcessThisRecord derives CurrentPage and MaxPage from RecordCount. One of the Update
    /// methods then fills Pagination, which GeneratePagination renders, so the calls must run in
    /// that order.
    /// </summary>
    public class VisualInfo
    {
        public bool IsDynamic { get; set; }
        public Int16 RecordsByPage { get; set; }
        public Int16 RequestingPage { get; set; }
        public Int64 RecordCount { get; set; }
        public Int16 CurrentPage { get; set; }
        public Int64 MaxPage { get; set; }
        public Int16 PagesToShow { get; set; }
        public Int16 TotalRecords { get; set; }
        public List<VisualPagination> Pagination { get; set; }

        /// <summary>
        /// Centres a window of PagesToShow page numbers on CurrentPage, shifting it left near the
        /// end and clamping it at 1. With PagesToShow 5 and MaxPage 20, CurrentPage 7 gives start
        /// 7-2=5 and pages 5..9. CurrentPage 19 overruns (19+2&gt;20), so start becomes 20-5+1=16
        /// and pages run 16..20. With MaxPage 3 the start comes out -1 and is clamped to 1, giving
        /// pages 1..3.
        /// </summary>
        public void UpdatePagination()
        {
            short iStartPage = 1;

            if (CurrentPage > PagesToShow / 2)
                iStartPage = (short)(CurrentPage - (PagesToShow / 2));

            if (CurrentPage + (PagesToShow / 2) > MaxPage)
                iStartPage = (short)(MaxPage - PagesToShow + 1);

            if (iStartPage < 1)
                iStartPage = 1;

            // The list is rebuilt on each call. '<' and '>' jump to the first and last page rather
            // than one step, and are disabled on page 1 and on the last page respectively.
            Pagination.Clear();
            Pagination.Add(new VisualPagination("<", 1, false, CurrentPage > 1));

            // Stops at MaxPage or after PagesToShow entries, whichever comes first. href goes
            // through Convert.ToInt16, so a page number above 32767 throws OverflowException.
            for (int iCurrentPage = iStartPage; iCurrentPage <= MaxPage && iCurrentPage < iStartPage + PagesToShow; iCurrentPage++)
               Pagination.Add(new VisualPagination(Convert.ToString(iCurrentPage), Convert.ToInt16(iCurrentPage), CurrentPage == iCurrentPage, true));

            Pagination.Add(new VisualPagination(">", MaxPage, false, CurrentPage != MaxPage));
        }

        /// <summary>
        /// Previous/Next paging for when no total is known: only two buttons, pointing one page
        /// back and one page forward from CurrentPage.
        /// </summary>
        public void UpdateDynamicPagination()
        {

            // When no page has been computed yet (CurrentPage 0) but a later page was requested,
            // CurrentPage and MaxPage both become that page, so 'Next >' renders disabled. For
            // example, RequestingPage 4 gives Previous to page 3 enabled and Next to page 5
            // disabled.
            if (CurrentPage == 0 &&  RequestingPage > 1 )
            {
                CurrentPage = RequestingPage;
                MaxPage = RequestingPage;
            }

            Pagination.Clear();
            Pagination.Add(new VisualPagination("< Previous",CurrentPage - 1,false, CurrentPage > 1));
            Pagination.Add(new VisualPagination("Next >", CurrentPage + 1, false, CurrentPage != MaxPage));
        }

        /// <summary>
        /// Starts with every count at 0, so nothing is paged yet, and with a five-page window.
        /// </summary>
        public VisualInfo()
        {
            IsDynamic = false;
            RecordsByPage = 0;
            RequestingPage = 0;
            RecordCount = 0;
            CurrentPage = 0;
            MaxPage = 0;
            PagesToShow = 5;
            Pagination = new List<VisualPagination>();
        }

        /// <summary>
        /// Copies only the request-side settings (page size, requested page and window size) from
        /// fc.VInfo, and the computed counts keep their defaults. A null fc or fc.VInfo leaves all
        /// defaults.
        /// </summary>
        public VisualInfo(FilterCriterias fc)
            : this()
        {
            if (fc != null)
            {
                if (fc.VInfo != null)
                {
                    RecordsByPage = fc.VInfo.RecordsByPage;
                    RequestingPage = fc.VInfo.RequestingPage;
                    PagesToShow = fc.VInfo.PagesToShow;
                }
            }
        }

        /// <summary>
        /// Returns whether RecordCount has reached the first record number of the requested page,
        /// and recomputes MaxPage as a ceiling division. With RecordsByPage 10 and RequestingPage 3
        /// it returns true from RecordCount 21 on, and RecordCount 45 gives MaxPage 4+1=5. When
        /// either setting is 0, paging is off: the result is true and the list is a single page.
        /// </summary>
        public bool ProcessThisRecord()
        {
            bool bProcess = true;

            if ((RecordsByPage != 0) && (RequestingPage != 0))
            {
                bProcess = RecordCount >= (RecordsByPage * (RequestingPage - 1) + 1);
                MaxPage = (RecordCount / RecordsByPage) + ((RecordCount % RecordsByPage) == 0 ? 0 : 1);
                CurrentPage = RequestingPage;
            }
            else
            {
                CurrentPage = 1;
                MaxPage = 1;
            }

            return bProcess;
        }

        /// <summary>
        /// Renders a record-range summary and the Pagination list as an HTML block. The list must
        /// already be filled by UpdatePagination or UpdateDynamicPagination, otherwise the ul comes
        /// out empty.
        /// </summary>
        public string GeneratePagination()
        {
            string sPagination = string.Empty; 
            Int64 iFirstRecord = 0;
            Int64 iLastRecord = 0;

            // The summary range is clipped to RecordCount. RecordsByPage 10, CurrentPage 3 and
            // RecordCount 25 give first 21 and last 30, clipped to 25, rendered as '21 to 25 from
            // 25 records'. With no records, both numbers stay 0.
            if (RecordCount > 0)
            {
                iFirstRecord = RecordsByPage * (CurrentPage - 1) + 1;
                iLastRecord = RecordsByPage * CurrentPage;

                if (iLastRecord > RecordCount)
                    iLastRecord = RecordCount;
            }

            // Dynamic paging has no known total, so the summary div is left empty.
            if (IsDynamic)
                sPagination += @"<div class=""row-fluid""><div class=""span6""><div class=""dataTables_info"" id=""DataTables_Table_0_info""></div></div>";
            else
                 sPagination += @"<div class=""row-fluid""><div class=""span6""><div class=""dataTables_info"" id=""DataTables_Table_0_info"">" + iFirstRecord.ToString() + " to " + iLastRecord.ToString() + " from " + RecordCount.ToString() + " records</div></div>";

            sPagination += @" <div class=""span6""><div class=""dataTables_paginate paging_bootstrap pagination"">" + "\n\r";
            sPagination += "<ul>\n\r";

            // Disabled entries get a dead '#' link. Enabled ones call the page's SetRequestingPage
            // script function with href, and the selected entry gets the active class.
            foreach (VisualPagination vp in Pagination)
            {
                if (!vp.enabled)
                    sPagination += @"   <li class=""disabled""> <a href=""#"">" + vp.info + "</a></li>\n\r";
                else
                    sPagination += @"   <li class=""" + (vp.selected ? "active" : "") + @"""> <a href=""#"" onclick=""SetRequestingPage('" + vp.href.ToString() + @"')"">" + vp.info + "</a> </li>\n\r";
            }

            sPagination += "</ul>\n\r";

            sPagination += "</div>\n\r";
            sPagination += "</div></div>\n\r";
            return sPagination;
        }
    }

    /// <summary>
    /// One filter on a database column. DbField is both the column name and the bind parameter name
    /// (prefixed with ':' in SQL), and Value1 holds the converted value bound to it. The private
    /// Apply flag, set only through SetDbField, decides whether the filter adds a condition.
    /// </summary>
    public class BaseFilter
    {

        /// <summary>
        /// Descriptor of the form 'name-typeLetter-operatorLetter', parsed by SetFilterInfo; sValue
        /// is the raw text value that goes with it.
        /// </summary>
        public string sDescriptor { get; set; }
        public string sValue { get; set; }
        public string sName { get; set; }
        public DbFieldsType DBFieldType { get; set; }
        public FilterOperator Operator;
        public string DbField;
        public object Value1 { get; set; }
        public object Value2 { get; set; }
        /// <summary>
        /// Exact format used to parse sValue for Date filters; it must be set before SetFilterInfo
        /// runs on a date descriptor.
        /// </summary>
        public string DateFormat { get; set; }
        private Boolean Apply;

        /// <summary>
        /// Defaults to an unapplied equality filter on a string column with an empty field name.
        /// </summary>
        public BaseFilter()
        {
            Operator = FilterOperator.foEqual;
            DbField = string.Empty;
            DBFieldType = DbFieldsType.String;
            Apply = false;
        }

        public void SetDbField(string field, bool bApply)
        {
            DbField = field;
            Apply = bApply;
        }

        /// <summary>
        /// Parses sDescriptor and converts sValue into Value1. For example, 'PRICE-F-G' with sValue
        /// '12.5' gives DbField PRICE, type Float, operator foBigguerOrEqual, Apply true and Value1
        /// 12.5m. Fewer than three '-' parts, or an empty second or third part, throws
        /// IndexOutOfRangeException. Only the first character of the type and operator parts is
        /// read.
        /// </summary>
        public void SetFilterInfo()
        {
            string[] inf = sDescriptor.Split('-');
            sName = inf[0];

            // The name is later concatenated into SQL text as column and parameter name. Anything
            // other than a letter followed by letters, digits, '_', '$' or '#' is therefore
            // rejected before it is stored.
            if (!IsColumnName(sName))
                throw new ArgumentException("Invalid filter field name.");

            // A null or empty sValue leaves the filter unapplied and skips the conversion below,
            // so Value1 keeps whatever it held.
            SetDbField(sName, !string.IsNullOrEmpty(sValue));
            SetFilterDbType(inf[1][0]);
            SetFilterOperator(inf[2][0]);

           if (this.Apply)
           {
               // The conversions throw on bad text. Integer goes through Int16, so values outside
               // -32768..32767 raise OverflowException and non-numbers raise FormatException.
               // Float uses Convert.ToDecimal with the current culture's number format. Date
               // requires sValue to match DateFormat exactly under the invariant culture.
               switch (DBFieldType)
               {
                   case (DbFieldsType.String):
                       Value1 = sValue;
                       break;
                   case (DbFieldsType.Integer):
                       Value1 = Convert.ToInt16(sValue);
                       break;
                   case (DbFieldsType.Float):
                       Value1 = Convert.ToDecimal(sValue);
                       break;
                   case (DbFieldsType.Date):
                       Value1 = DateTime.ParseExact(sValue, DateFormat, CultureInfo.InvariantCulture);
                       break;
                   case (DbFieldsType.Guid):
                       Value1 = GuidExt.ToHex(sValue.ToGuid());
                       break;
               }
           }
        }

        /// <summary>
        /// Accepts a name that starts with a letter and contains only letters, digits, '_', '$' and
        /// '#', and rejects null or empty. char.IsLetter also accepts non-ASCII Unicode letters.
        /// </summary>
        private static bool IsColumnName(string name)
        {
            if (string.IsNullOrEmpty(name) || !char.IsLetter(name[0]))
                return false;

            foreach (char c in name)
            {
                if (!(char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#'))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Maps the descriptor's operator letter; any unrecognised letter becomes foEqual without
        /// an error.
        /// </summary>
        public void SetFilterOperator(char Oper)
        {
            switch (Oper)
            {
                case (char)'E':
                    Operator = FilterOperator.foEqual;
                    break;
                case (char)'K':
                    Operator = FilterOperator.foLike;
                    break;
                case (char)'G':
                    Operator = FilterOperator.foBigguerOrEqual;
                    break;
                case (char)'L':
                    Operator = FilterOperator.foLowerOrEqual;
                    break;
                case (char)'B':
                    Operator = FilterOperator.foBetween;
                    break;
                case (char)'I':
                    Operator = FilterOperator.foIn;
                    break;
                case (char)'N':
                    Operator = FilterOperator.foIsNull;
                    break;
                case (char)'V':
                    Operator = FilterOperator.foIsNotNull;
                    break;
                // foReportRange and foManual produce no fragment in GetFilterCondition. The
                // condition for a foManual filter comes from
                // FilterCriterias.AddBrowseBookingFiltersManually.
                case (char)'R':
                    Operator = FilterOperator.foReportRange;
                    break;
                case (char)'Z':
                    Operator = FilterOperator.foManual;
                    break;
                default:
                    Operator = FilterOperator.foEqual;
                    break;
            }
        }

        /// <summary>
        /// An unrecognised type letter falls back to String, so the value is bound as text.
        /// </summary>
        public void SetFilterDbType(char Oper)
        {
            switch (Oper)
            {
                case (char)'S':
                    DBFieldType = DbFieldsType.String;
                    break;
                case (char)'I':
                    DBFieldType = DbFieldsType.Integer;
                    break;
                case (char)'F':
                    DBFieldType = DbFieldsType.Float;
                    break;
                case (char)'D':
                    DBFieldType = DbFieldsType.Date;
                    break;
                case (char)'G':
                    DBFieldType = DbFieldsType.Guid;
                    break;
                default:
                    DBFieldType = DbFieldsType.String;
                    break;
            }
        }

        /// <summary>
        /// Returns a fragment starting with ' AND ', so it must follow an existing WHERE condition;
        /// an unapplied filter returns an empty string. The bind name equals DbField: DbField PRICE
        /// with foBigguerOrEqual gives ' AND PRICE &gt;= :PRICE'. Equality and like upper-case both
        /// sides, so they ignore case. Like wraps the value in '%' using ||, so it matches anywhere
        /// in the column.
        /// </summary>
        public string GetFilterCondition()
        { 
            string sCondition = string.Empty;

            if (!Apply)
                return sCondition;

            switch (Operator)
            {
                case FilterOperator.foEqual:
                    sCondition = " AND upper(" + DbField + ") = upper(:" + DbField + ")";
                    break;
                case FilterOperator.foLike:
                    sCondition = " AND upper(" + DbField + ") Like upper('%'||:" + DbField + "||'%') ";
                    break;
                case FilterOperator.foBigguerOrEqual:
                    sCondition = " AND " + DbField + " >= :" + DbField;
                    break;
                case FilterOperator.foLowerOrEqual:
                    sCondition = " AND " + DbField + " <=  :" + DbField;
                    break;
                // Between refers to two bind parameters, :PRICE and :PRICE2 for DbField PRICE, and
                // both must be present on the command.
                case FilterOperator.foBetween:
                    sCondition = " AND " + DbField + " between  :" + DbField + " and :" + DbField + "2" ;
                    break;
                case FilterOperator.foIn:
                    sCondition = " AND " + DbField + " in (:" + DbField + ")";
                    break;
                // The null checks need no bind parameter, which is why FilterUtils.AddParam adds
                // none for foIsNull.
                case FilterOperator.foIsNull:
                    sCondition = " AND " + DbField + " is NULL" ;
                    break;
                case FilterOperator.foIsNotNull:
                    sCondition = " AND " + DbField + " is not NULL";
                    break;
            }

            return sCondition;
        }

        /// <summary>
        /// BaseFilter contributes nothing to FilterCriterias.GetFilterCriteria; a subclass must
        /// override this to supply text.
        /// </summary>
        public virtual string GetFilterCriteria()
        {
            return string.Empty;
        }

        /// <summary>
        /// Builds the same comparisons as a HAVING clause over an aggregate of DbField. Unlike
        /// GetFilterCondition it ignores Apply, and an unmatched HavingOperator leaves the column
        /// without an aggregate. For example, hoMaximum with foLowerOrEqual on TOTAL gives ' HAVING
        /// MAX(TOTAL) &lt;=  :TOTAL'. foReportRange and foManual return an empty string.
        /// </summary>
        public string GetHavingCondition(HavingOperator havinfOper)
        {
            string sCondition = string.Empty;
            string Oper = "";

            switch (havinfOper)
            {
                case HavingOperator.hoSumatory:
                    Oper = "SUM";
                    break;
                case HavingOperator.hoMaximum:
                    Oper = "MAX";
                    break;
                case HavingOperator.hoMinimum:
                    Oper = "MIN";
                    break;
                case HavingOperator.hoAverage:
                    Oper = "AVG";
                    break;
            }

            switch (Operator)
            {
                case FilterOperator.foEqual:
                    sCondition = " HAVING " + Oper + "(upper(" + DbField + ")) = upper(:" + DbField + ")";
                    break;
                case FilterOperator.foLike:
                    sCondition = " HAVING " + Oper + "(upper(" + DbField + ")) Like upper('%'||:" + DbField + "||'%') ";
                    break;
                case FilterOperator.foBigguerOrEqual:
                    sCondition = " HAVING " + Oper + "(" + DbField + ") >= :" + DbField;
                    break;
                case FilterOperator.foLowerOrEqual:
                    sCondition = " HAVING " + Oper + "(" + DbField + ") <=  :" + DbField;
                    break;
                case FilterOperator.foBetween:
                    sCondition = " HAVING " + Oper + "(" + DbField + ") between  :" + DbField + " and :" + DbField + "2";
                    break;
                case FilterOperator.foIn:
                    sCondition = " HAVING " + Oper + "(" + DbField + ") in (:" + DbField + ")";
                    break;
                case FilterOperator.foIsNull:
                    sCondition = " HAVING " + Oper + "(" + DbField + ") is NULL";
                    break;
                case FilterOperator.foIsNotNull:
                    sCondition = " HAVING " + Oper + "(" + DbField + ") is not NULL";
                    break;
            }

            return sCondition;
        }

        public bool ApplyFilter()
        {
            return Apply;
        }

        public void Dummie()
        {
        }
    }

    /// <summary>
    /// Holds Int16 values in its own Value and Value2 fields, and this Value2 hides the inherited
    /// object Value2 property. GetFilterCondition and AddManualParam read DbField, Operator and
    /// Value1, not these fields.
    /// </summary>
    public class IntegerFilter: BaseFilter
    {
        public Int16? Value;
        public Int16? Value2;

        public IntegerFilter()
        {
            Value = null;
            Value2 = null;
        }
       
        public IntegerFilter(Int16 val)
            : this()
        {
            Value = val;
        }

        public IntegerFilter(Int16 val, FilterOperator oper)
            : this()
        {
            Value = val;
            Operator = oper;
        }

        public IntegerFilter(Int16 val, Int16 val2, FilterOperator oper)
            : this()
        {
            Value = val;
            Value2 = val2;
            Operator = oper;
        }

        /// <summary>
        /// IsRange is true once a second value has been given.
        /// </summary>
        public Boolean IsRange() { return Value2 != null; }
        public void SetValue(Int16 val) { Value = val; }
        public void SetValue(Int16 val, FilterOperator oper)
        {
            Value = val;
            Operator = oper;
        }
        public void SetValue(Int16 val, Int16 val2, FilterOperator oper)
        {
            Value = val;
            Value2 = val2;
            Operator = oper;
        }
    }

    /// <summary>
    /// Decimal version of IntegerFilter, with the same constructors, setters and range test.
    /// </summary>
    public class DecimalFilter: BaseFilter
    {
        public Decimal? Value;
        public Decimal? Value2;

        public DecimalFilter()
        {
            Value = null;
            Value2 = null;
        }
       
        public DecimalFilter(Decimal val)
            : this()
        {
            Value = val;
        }

        public DecimalFilter(Decimal val, FilterOperator oper)
            : this()
        {
            Value = val;
            Operator = oper;
        }

        public DecimalFilter(Decimal val, Decimal val2, FilterOperator oper)
            : this()
        {
            Value = val;
            Value2 = val2;
            Operator = oper;
        }

        public Boolean IsRange() { return Value2 != null; }
        public void SetValue(Decimal val) { Value = val; }
        public void SetValue(Decimal val, FilterOperator oper)
        {
            Value = val;
            Operator = oper;
        }
        public void SetValue(Decimal val, Decimal val2, FilterOperator oper)
        {
            Value = val;
            Value2 = val2;
            Operator = oper;
        }
    }

    /// <summary>
    /// Value2 starts at DateTime.MinValue rather than null, and IsRange treats MinValue as 'no
    /// second date'.
    /// </summary>
    public class DateFilter: BaseFilter
    {
        public DateTime Value;
        public DateTime? Value2;

        public DateFilter()
        {
            Value = DateTime.MinValue;
            Value2 = DateTime.MinValue;
        }
       
        public DateFilter(DateTime val)
            : this()
        {
            Value = val;
        }

        public DateFilter(DateTime val, FilterOperator oper)
            : this()
        {
            Value = val;
            Operator = oper;
        }

        public DateFilter(DateTime val, DateTime val2, FilterOperator oper)
            : this()
        {
            Value = val;
            Value2 = val2;
            Operator = oper;
        }

        public Boolean IsRange() { return Value2 != DateTime.MinValue; }
        public void SetValue(DateTime val) { Value = val; }
        public void SetValue(DateTime val, FilterOperator oper)
        {
            Value = val;
            Operator = oper;
        }
        public void SetValue(DateTime val, DateTime val2, FilterOperator oper)
        {
            Value = val;
            Value2 = val2;
            Operator = oper;
        }
    }

    /// <summary>
    /// Single-value Guid filter with no range; Value starts as Guid.Empty.
    /// </summary>
    public class GuidFilter: BaseFilter
    {
        public Guid? Value;

        public GuidFilter()
        {
            Value = Guid.Empty;
        }
       
        public GuidFilter(Guid val)
            : this()
        {
            Value = val;
        }

        public GuidFilter(Guid val, FilterOperator oper)
            : this()
        {
            Value = val;
            Operator = oper;
        }

        public void SetValue(Guid val) { Value = val; }
        public void SetValue(Guid val, FilterOperator oper)
        {
            Value = val;
            Operator = oper;
        }
    }

	public class SortTableColumns
	{
		public string Name { get; set; }
		public string SortBy { get; set; }
		public string ColumnName { get; set; }
       
        public SortTableColumns()
        {
        }
	}
    
    /// <summary>
    /// Holds a request's filters, paging (VInfo) and sort (VOrder), and turns them into SQL
    /// fragments and bind parameters on a command.
    /// </summary>
    public class FilterCriterias
    {
        public VisualInfo VInfo;
        public VisualOrder VOrder;
        public List<BaseFilter> lstFilters;

        public FilterCriterias()
        {
            lstFilters = new List<BaseFilter>();
            VInfo = new VisualInfo();
            VOrder = new VisualOrder();
        }

        public void InitializeData()
        {
        }

        /// <summary>
        /// Concatenates the fragments of applied filters in list order. For example, two applied
        /// filters yield ' AND upper(A) = upper(:A) AND B &gt;= :B'. The result is empty when no
        /// filter applies.
        /// </summary>
        public string GetFilterConditions()
        {
            string sFilterConditions = string.Empty;

            for (int i = 0; i < lstFilters.Count(); i++)
            {
                if (lstFilters[i].ApplyFilter())
                    sFilterConditions += lstFilters[i].GetFilterCondition();
            }

            return sFilterConditions;
        }

        /// <summary>
        /// Takes the first APPLYDATE filter with a value and keeps rows whose EXRQ_FROM..EXRQ_TO
        /// window contains that date. It compares whole days through TRUNC and treats a null bound
        /// as open. AddManualParam names the parameter APPLYDATE and binds bf.Value1, which
        /// SetFilterInfo must already have filled.
        /// </summary>
        public void AddPMSRequestFiltersManually(IDbCommand cmd)
        {
            BaseFilter bf =
                lstFilters.FirstOrDefault(
                    x => x.DbField == "APPLYDATE" && !string.IsNullOrEmpty(x.sValue));

            if (bf != null)
            {
                cmd.CommandText += @" AND ((TRUNC(:APPLYDATE) >= TRUNC(EXRQ_FROM) OR EXRQ_FROM IS NULL) AND (TRUNC(:APPLYDATE) <= TRUNC(EXRQ_TO) OR EXRQ_TO IS NULL)) ";
                FilterUtils.AddManualParam(cmd, bf, ParameterDirection.Input);
            }
        }

        /// <summary>
        /// Expands the first foManual filter's comma-separated sValue into one string parameter per
        /// item plus an IN list. DbField STATUS with sValue "'A', 'B'" adds STATUS_0=A and
        /// STATUS_1=B and appends ' AND (STATUS in (:STATUS_0,:STATUS_1)) '. Each item is trimmed
        /// of spaces and then of single quotes, and an empty item, as in 'A,,B', becomes an
        /// empty-string parameter. The lookup ignores Apply.
        /// </summary>
        public void AddBrowseBookingFiltersManually(IDbCommand cmd)
        {
            BaseFilter bf =
                lstFilters.FirstOrDefault(
                    x => x.Operator == FilterOperator.foManual);

            if (bf != null && !string.IsNullOrEmpty(bf.sValue))
            {
                string[] values = bf.sValue.Split(',');
                string[] paramNames = new string[values.Length];

                for (int i = 0; i < values.Length; i++)
                {
                    string paramName = bf.DbField + "_" + i.ToString();
                    paramNames[i] = ":" + paramName;

                    IDbDataParameter sqlParam = cmd.CreateParameter();
                    sqlParam.Direction = ParameterDirection.Input;
                    sqlParam.DbType = DbType.String;
                    sqlParam.ParameterName = paramName;
                    sqlParam.Value = values[i].Trim().Trim('\'');
                    cmd.Parameters.Add(sqlParam);
                }

                cmd.CommandText += @" AND ("
                                   + bf.DbField + @" in ("
                                   + string.Join(",", paramNames) + @")) ";
            }
        }

        /// <summary>
        /// Concatenates the overridable GetFilterCriteria text of applied filters; with plain
        /// BaseFilter instances the result is empty.
        /// </summary>
        public string GetFilterCriteria() 
        {
            string sFilterCriteria = string.Empty;

            for (int i = 0; i < lstFilters.Count(); i++)
            {
                if (lstFilters[i].ApplyFilter())
                    sFilterCriteria += lstFilters[i].GetFilterCriteria();
            }

            return sFilterCriteria;
        }

        /// <summary>
        /// Builds the ORDER BY clause from VOrder: Column 'NAME' with descending gives ' ORDER BY
        /// NAME desc'. A direction other than ascending or descending adds no keyword, and an empty
        /// Column gives an empty string. The column text is inserted as it stands.
        /// </summary>
        public string GetFilterOrder()
        {
            string sFilterOrder = string.Empty;
            string sDirection = string.Empty;

            switch (VOrder.Direction)
            {
                case FilterOrderDirection.fodAscending :
                    sDirection = " asc";
                    break;
                case FilterOrderDirection.fodDescending:
                    sDirection = " desc";
                    break;
            }

            if (!string.IsNullOrEmpty(VOrder.Column))
                sFilterOrder = VOrder.Column + sDirection;

            if (sFilterOrder != string.Empty)
                sFilterOrder = " ORDER BY " + sFilterOrder;

            return sFilterOrder;
        }

        /// <summary>
        /// Prefixes a caller-built order list with ' ORDER BY '; an empty string stays empty.
        /// </summary>
        public string GetFilterOrder(string filterOrder)
        {
            if (filterOrder != string.Empty)
                filterOrder = " ORDER BY " + filterOrder;

            return filterOrder;
        }

        /// <summary>
        /// Works like the VOrder version but takes the column and direction as arguments and writes
        /// the keywords in upper case; an empty column gives an empty string.
        /// </summary>
        public string GetFilterOrder(string columnName, FilterOrderDirection direction)
        {
            string sFilterOrder = string.Empty;

            if (!string.IsNullOrEmpty(columnName))
            {
                sFilterOrder = " ORDER BY " + columnName;

                switch (direction)
                {
                    case FilterOrderDirection.fodAscending:
                        sFilterOrder += " ASC";
                        break;
                    case FilterOrderDirection.fodDescending:
                        sFilterOrder += " DESC";
                        break;
                }
                return sFilterOrder;
            }
            else
                return string.Empty;

        }

        /// <summary>
        /// Restricts rows to the requested page through a ROW_NUMBER column the query must expose.
        /// RequestingPage 3 with RecordsByPage 10 gives BETWEEN 21 AND 30. Page 1 gives BETWEEN 0
        /// AND 10, because the +1 is added only after page 1.
        /// </summary>
        public string GetFilterPagination(VisualInfo vInfo)
        {
            int overall = (vInfo.RequestingPage - 1) * vInfo.RecordsByPage + (vInfo.RequestingPage > 1 ? 1 : 0);
            int final = (vInfo.RequestingPage) * vInfo.RecordsByPage;
            return  " AND ROW_NUMBER BETWEEN " + overall.ToString() + " AND " + final.ToString();
        }
    }

	public static class FilterUtils
	{
		public const string cAllUsersKey = "*";

        /// <summary>
        /// Renames the filter's field to paramName and sets Apply when sValue is non-empty or the
        /// operator is foIsNull, but never for foManual. An applied filter then gets a bind
        /// parameter, except foIsNull, whose condition has none. Value1 is not set here, so
        /// SetFilterInfo must run first for the converted value to be bound.
        /// </summary>
        public static void AddParam(IDbCommand cmd, string paramName, BaseFilter Filter, ParameterDirection parameterDirection=ParameterDirection.Input)
        {
            Filter.SetDbField(paramName, (!string.IsNullOrEmpty(Filter.sValue) || Filter.Operator == FilterOperator.foIsNull) && Filter.Operator != FilterOperator.foManual);

            if (Filter.ApplyFilter() && Filter.Operator != FilterOperator.foIsNull)
            {
                AddManualParam(cmd, Filter, parameterDirection);
            }
        }

		/// <summary>
		/// Adds one parameter named DbField (without ':') that carries Value1, typed from
		/// DBFieldType. Guid, String and any other type are bound as strings. It does not check
		/// Apply, so it binds whatever Value1 holds, including null.
		/// </summary>
		public static void AddManualParam(IDbCommand cmd, BaseFilter Filter,ParameterDirection parameterDirection=ParameterDirection.Input)
		{
			IDbDataParameter sqlParam = cmd.CreateParameter();
			sqlParam.Direction = parameterDirection;

			switch (Filter.DBFieldType)
			{
				case DbFieldsType.Date:
					sqlParam.DbType = DbType.DateTime;
					break;
				case DbFieldsType.Float:
					sqlParam.DbType = DbType.Decimal;
					break;
				case DbFieldsType.Integer:
					sqlParam.DbType = DbType.Int16;
					break;
				default:
					sqlParam.DbType = DbType.String;
					break;
			}

		    sqlParam.ParameterName = Filter.DbField;
            sqlParam.Value = Filter.Value1;
			cmd.Parameters.Add(sqlParam);
		}

		public static Int16? ReaderToInt16N(IDataReader reader, string fieldName)
		{
			if (reader[fieldName] == DBNull.Value)
			{
				return null;
			}
			else
			{
				return Convert.ToInt16(reader[fieldName]);
			}
		}

		/// <summary>
		/// Returns 0 for DBNull, so a null column cannot be told apart from a stored 0;
		/// ReaderToInt16N keeps the difference, as do the other N variants.
		/// </summary>
		public static Int16 ReaderToInt16(IDataReader reader, string fieldName)
		{
			if (reader[fieldName] == DBNull.Value)
			{
				return 0;
			}
			else
			{
				return Convert.ToInt16(reader[fieldName]);
			}
		}

		public static Int64? ReaderToInt64N(IDataReader reader, string fieldName)
		{
			if (reader[fieldName] == DBNull.Value)
			{
				return null;
			}
			else
			{
				return Convert.ToInt64(reader[fieldName]);
			}
		}

		public static Int64 ReaderToInt64(IDataReader reader, string fieldName)
		{
			if (reader[fieldName] == DBNull.Value)
			{
				return 0;
			}
			else
			{
				return Convert.ToInt64(reader[fieldName]);
			}
		}

		/// <summary>
		/// Convert.ToString turns DBNull into an empty string.
		/// </summary>
		public static string ReaderToString(IDataReader reader, string fieldName)
		{
			return Convert.ToString(reader[fieldName]);
		}

		/// <summary>
		/// There is no DBNull check here, so a null column makes Convert.ToDecimal throw
		/// InvalidCastException; ReaderToDecimalN maps it to null instead.
		/// </summary>
		public static Decimal ReaderToDecimal(IDataReader reader, string fieldName)
		{
			return Convert.ToDecimal(reader[fieldName]);
		}

		public static Decimal? ReaderToDecimalN(IDataReader reader, string fieldName)
		{
			if (reader[fieldName] == DBNull.Value)
			{
				return null;
			}
			else
			{
				return Convert.ToDecimal(reader[fieldName]);
			}
		}

		/// <summary>
		/// The column must hold exactly 16 raw bytes. DBNull or another type fails the byte[] cast
		/// with InvalidCastException, and any other length makes the Guid constructor throw
		/// ArgumentException.
		/// </summary>
		public static Guid ReaderToGuid(IDataReader reader, string fieldName)
		{
			return new Guid((byte[])(reader[fieldName]));
		}

		public static Guid? ReaderToGuidN(IDataReader reader, string fieldName)
		{
			if (reader[fieldName] == DBNull.Value)
			{
				return null;
			}
			else
			{
				return new Guid((byte[])(reader[fieldName]));
			}
		}

		/// <summary>
		/// DBNull becomes DateTime.MinValue, the same sentinel DateFilter uses for an unset date.
		/// </summary>
		public static DateTime ReaderToDateTime(IDataReader reader, string fieldName)
		{
			if (reader[fieldName] == DBNull.Value)
			{
				return DateTime.MinValue;
			}
			else
			{
				return Convert.ToDateTime(reader[fieldName]);
			}
		}

		public static DateTime? ReaderToDateTimeN(IDataReader reader, string fieldName)
		{
			if (reader[fieldName] == DBNull.Value)
			{
				return null;
			}
			else
			{
				return Convert.ToDateTime(reader[fieldName]);
			}
		}

		/// <summary>
		/// Stores value in the logical call context, which flows with the execution context into
		/// code called afterwards, including threads and async work started from it.
		/// </summary>
		public static void SetContextValue(string key, object value)
		{
            System.Runtime.Remoting.Messaging.CallContext.LogicalSetData(key, value);
		}

		/// <summary>
		/// Returns null when the key is absent and also when the lookup throws, so a failure looks
		/// the same as a missing value.
		/// </summary>
		public static object GetContextValue(string key)
		{
			object value = null;
			try
			{
                value = System.Runtime.Remoting.Messaging.CallContext.LogicalGetData(key);
			}
			catch
			{
			}

			return value;
		}

		/// <summary>
		/// Renders value as an SQL literal chosen by type's TypeCode. Booleans become '1' or '0',
		/// and Int16, Int32 and Int64 become plain digits. Decimals use '.' and drop trailing
		/// zeros, so 12.50m gives 12.5 and 3m gives 3. Strings are quoted with inner quotes
		/// doubled, so it's becomes 'it''s'. Other codes give an empty string, and nullable types
		/// report TypeCode.Object, so an int? type gives an empty string.
		/// </summary>
		public static string GetSqlExpression(object value, Type type)
		{
			// These writes change the shared static NumberFormat on every call;
			// NumberDecimalDigits has no effect on the custom format used below.
			NumberFormat.NumberDecimalSeparator = ".";
			NumberFormat.NumberDecimalDigits = 2;

			var typeCode = Type.GetTypeCode(type);
			switch (typeCode)
			{
				case TypeCode.Boolean:
					{
						return ((bool)Convert.ChangeType(value, type)) ? "'1'" : "'0'";
					}
				case TypeCode.Char:
					break;
				case TypeCode.SByte:
					break;
				case TypeCode.Byte:
					break;
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
					{
						var val = (Int64)Convert.ChangeType(value, typeof(Int64));
						return val.ToString();
					}
				case TypeCode.UInt16:
					break;
				case TypeCode.UInt32:
					break;
				case TypeCode.UInt64:
					break;
				case TypeCode.Single:
					break;
				case TypeCode.Double:
					break;
				case TypeCode.Decimal:
					{
						var val = (Decimal)Convert.ChangeType(value, type);
						return val.ToString("0.###############", NumberFormat);
					}
				// A value at exactly midnight uses the DD-MM-YYYY pattern; any other time adds
				// HH24:MI:SS, and fractions of a second are dropped.
				case TypeCode.DateTime:
					var dt = (DateTime)Convert.ChangeType(value, type);
					if (dt.TimeOfDay == TimeSpan.Zero)
						return string.Format("TO_DATE('{0}-{1}-{2}', 'DD-MM-YYYY')", dt.Day.ToString("D2"), dt.Month.ToString("D2"), dt.Year.ToString("D4"));
					return string.Format("TO_DATE('{0}-{1}-{2} {3}:{4}:{5}', 'DD-MM-YYYY HH24:MI:SS')", dt.Day.ToString("D2"), dt.Month.ToString("D2"), dt.Year.ToString("D4"), dt.Hour.ToString("D2"), dt.Minute.ToString("D2"), dt.Second.ToString("D2"));
				case TypeCode.String:
					{
						var val = (string)Convert.ChangeType(value, type);
						// A null string still produces the quoted empty literal ''.
						return "'" + (val == null ? val : val.Replace("'", "''")) + "'";
					}
				case TypeCode.Object:
					{
						if (value.GetType().Equals(typeof(Guid)))
						{
							var gval = (Guid)value;
							return "'" + gval.ToHex() + "'";
						}

					}
					break;
			}

			return string.Empty;
		}

		/// <summary>
		/// Text form of value, shaped like GetSqlExpression, with three differences. A non-empty
		/// fixedValue is returned unchanged. Dates become plain DD-MM-YYYY with the time dropped in
		/// both branches. Strings are wrapped in single quotes with no other change.
		/// </summary>
		public static string GetFilterCriteria(object value, Type type, string fixedValue = "")
		{
			NumberFormat.NumberDecimalSeparator = ".";
			NumberFormat.NumberDecimalDigits = 2;
			if (fixedValue != "")
				return fixedValue;
			var typeCode = Type.GetTypeCode(type);
			switch (typeCode)
			{
				case TypeCode.Boolean:
					{
						return ((bool)Convert.ChangeType(value, type)) ? "'1'" : "'0'";
					}
				case TypeCode.Char:
					break;
				case TypeCode.SByte:
					break;
				case TypeCode.Byte:
					break;
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
					{
						var val = (Int64)Convert.ChangeType(value, typeof(Int64));
						return val.ToString();
					}
				case TypeCode.UInt16:
					break;
				case TypeCode.UInt32:
					break;
				case TypeCode.UInt64:
					break;
				case TypeCode.Single:
					break;
				case TypeCode.Double:
					break;
				case TypeCode.Decimal:
					{
						var val = (Decimal)Convert.ChangeType(value, type);
						return val.ToString("0.###############", NumberFormat);
					}
				case TypeCode.DateTime:
					var dt = (DateTime)Convert.ChangeType(value, type);
					if (dt.TimeOfDay == TimeSpan.Zero)
						return string.Format("{0}-{1}-{2}", dt.Day.ToString("D2"), dt.Month.ToString("D2"), dt.Year.ToString("D4"));
					return string.Format("{0}-{1}-{2}", dt.Day.ToString("D2"), dt.Month.ToString("D2"), dt.Year.ToString("D4"));
				case TypeCode.String:
					{
						var val = (string)Convert.ChangeType(value, type);
						return "'" + val + "'";
					}
				case TypeCode.Object:
					{
						if (value.GetType().Equals(typeof(Guid)))
						{
							var gval = (Guid)value;
							return "'" + gval.ToHex() + "'";
						}

					}
					break;
			}
			return string.Empty;
		}

		/// <summary>
		/// A writable clone of the invariant format, shared by both literal builders, which set '.'
		/// as the decimal separator before each use.
		/// </summary>
		public static NumberFormatInfo NumberFormat = (NumberFormatInfo)NumberFormatInfo.InvariantInfo.Clone();

	}
}
