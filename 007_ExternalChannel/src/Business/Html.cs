/*
 * Builds HTML email bodies as strings through static helpers. CreateMailStyle emits the CSS
 * classes that the row helpers reference, and CreateMailHeader adds a centered title. Content sits
 * between CreateRowTableInit and CreateRowTableEnd, which open and close an 80%-wide bordered
 * two-column table. Row helpers each return one <tr>, or an empty string when there is nothing to
 * show, so their results can be concatenated unconditionally. Nested four-column tables go between
 * CreateRowTableInitInsideTable and CreateRowTableEndInsideTable.
 */
using System.Collections.Generic;

namespace ExternalChannel.Business
{
    public class Html
    {
        /// <summary>
        /// Class names here must match those written by the row helpers below, such as txtIte,
        /// txtNote, txtTitError and passoT, so renaming one means changing both places.
        /// </summary>
        public static string CreateMailStyle()
        {
            return  "<style>"
             +"  .txtTit1{ font-family:Verdana; font-size:16px; font-weight:bold; font-style:italic; color:#2e2e62; text-align:center; }"
             +"  .txtTit{ font-family:Verdana; font-size:14px; font-weight:bold; color:#2e2e62; }"
             +"  .txtTitError{ font-family:Verdana; font-size:14px; font-weight:bold; color:#FF0000; }"
             +"  .txtIte{ font-family:Verdana; font-size:12px; color:#000000;}"
             +"  .txtNote{ font-family:Verdana; font-size:10px; color:#000000;}"
             +"  .txtRed{ font-family:Verdana; font-size:12px; color:#FF0000;}"
             +"  .txtRedNote{ font-family:Verdana; font-size:10px; color:#FF0000;}"
             +"  .insideTable{border-color:black;}"
             +"  .passoT{ border-top: 1px solid #000000; border-right: 1px solid #000000;"
             +"  border-bottom: 1px solid #000000; border-left: 1px solid #000000; }"
             + "  .txtEdt{ font-family:Arial; font-size:12px; color:#000000;} " 
             + "  .linha { background-color:#000000; } "
             +"</style><br>";
        }

        /// <summary>
        /// Wraps the text, inserted as is, in a bold, centered, 80%-wide single-cell table followed
        /// by a break.
        /// </summary>
        public static string CreateMailHeader(string str)
        {
            string cnt = string.Empty;

            cnt = "<table width='80%' align='center'>";
            cnt += "<tr><td class='txtTit1'><b>" + str + "</b></td></tr>";
            cnt += "</table><br>";

            return cnt;
        }

        /// <summary>
        /// Null or empty text gives an empty string and no row. Otherwise the result is one row
        /// spanning both outer columns. The single-column helpers that follow differ only in CSS
        /// class and bolding.
        /// </summary>
        public static string CreateRowTable1colNote(string str)
        {
            if (str == null || str == string.Empty)
                return string.Empty;
            else
                return "<tr><td colspan='2' class='txtNote'>" + str + "</td></tr>";
        }

        public static string CreateRowTable1colNoteHeader(string str)
        {
            if (str == null || str == string.Empty)
                return string.Empty;
            else
                return "<tr><td colspan='2' class='txtNote'><b>" + str + "</b></td></tr>";
        }
        public static string CreateRowTable1colIte(string str)
        {
            if (str == null || str == string.Empty)
                return string.Empty;
            else
                return "<tr><td colspan='2' class='txtIte'>" + str + "</td></tr>";
        }

        public static string CreateRowTable1col(string str)
        {
            if (str == null || str == string.Empty)
                return string.Empty;
            else
                return "<tr><td colspan='2' class='txtTit'>" + str + "</td></tr>";
        }

        public static string CreateRowTable1colError(string str)
        {
            if (str == null || str == string.Empty)
                return string.Empty;
            else
                return "<tr><td colspan='2' class='txtTitError'>" + str + "</td></tr>";
        }

        /// <summary>
        /// Values that are null, empty or "-1" count as missing. Both missing gives an empty
        /// string, and both present gives two cells. If only one is present, its pair fills a
        /// single cell spanning both columns. A null or empty label is dropped along with its
        /// colon. Example: ("Rate", "-1", "Room", "DBL") skips the first pair and yields one
        /// spanning cell reading Room: DBL.
        /// </summary>
        public static string CreateRowTable2col(string item1, string value1, string item2 = null, string value2 = null)
        {
            if ((value1 == null || value1 == "-1" || value1 == string.Empty)
                && (value2 == null || value2 == "-1" || value2 == string.Empty))
                return string.Empty;
            else
                if (value1 != null && value1 != "-1" && value1 != string.Empty
                    && value2 != null && value2 != "-1" && value2 != string.Empty)
                {
                    return "<tr class='txtIte'><td><b>" + (!string.IsNullOrEmpty(item1) ? item1 + ":&nbsp;" : "") + "</b>" + value1 + "</td>" +
                     "<td><b>" + (!string.IsNullOrEmpty(item2) ? item2 + ":&nbsp;" : "") + "</b>" + value2 + "</td></tr>";
                }
                else
                {
                    // Starts from the first pair and switches to the second only when the first
                    // value is the missing one.
                    string itemTemp = item1;
                    string valueTemp = value1;
                    if (value1 == null || value1 == "-1" || value1 == string.Empty)
                    {
                        itemTemp = item2;
                        valueTemp = value2;
                    }
                    return "<tr class='txtIte'><td colspan='2'><b>" + (!string.IsNullOrEmpty(itemTemp) ? itemTemp + ":&nbsp;" : "") + "</b>" + valueTemp + "</td></tr>";
                }
        }

        /// <summary>
        /// Same missing-value rules and layout as CreateRowTable2col, but in the red txtRed style.
        /// The label and colon are always written, so a null label still leaves a bare colon.
        /// </summary>
        public static string CreateRowTable2colError(string item1, string value1, string item2 = null, string value2 = null)
        {
            
            if ((value1 == null || value1 == "-1" || value1 == string.Empty)
                && (value2 == null || value2 == "-1" || value2 == string.Empty))
                return string.Empty;
            else
                if (value1 != null && value1 != "-1" && value1 != string.Empty
                    && value2 != null && value2 != "-1" && value2 != string.Empty)
                {
                    return "<tr class='txtRed'><td><b>" + item1 + ":&nbsp;</b>" + value1 + "</td>" +
                         "<td><b>" + item2 + ":&nbsp;</b>" + value2 + "</td></tr>";
                }
                else
                {
                    string itemTemp = item1;
                    string valueTemp = value1;
                    if (value1 == null || value1 == "-1" || value1 == string.Empty)
                    {
                        itemTemp = item2;
                        valueTemp = value2;
                    }
                    return "<tr class='txtRed'><td colspan='2'><b>" + itemTemp + ":&nbsp;</b>" + valueTemp + "</td></tr>";
                }
        }

        public static string CreateRowTable1colErrorNote(string str)
        {
            if (str == null || str == string.Empty)
                return string.Empty;
            else
                return "<tr><td colspan='2' class='txtRedNote'>" + str + "</td></tr>";
        }

        /// <summary>
        /// The non-breaking space keeps the spacer row from collapsing to zero height.
        /// </summary>
        public static string CreateRowTableEmpty()
        {
            return "<tr><td colspan='2' class='txtTit'>&nbsp;</td></tr>";
        }

        /// <summary>
        /// Opens the outer table that the row helpers fill. CreateRowTableEnd closes it and adds
        /// three breaks.
        /// </summary>
        public static string CreateRowTableInit()
        {
            return "<table width='80%' align='center' class='passoT'>";
        }

        /// <summary>
        /// Opens a row and a cell spanning both outer columns, and starts a nested bordered table.
        /// CreateRowTableEndInsideTable closes the nested table together with that cell and row.
        /// </summary>
        public static string CreateRowTableInitInsideTable()
        {
            string cnt = "<tr><td colspan='2'>";
            cnt += "<table width='95%' align='center' border='1' ";

            return cnt;
        }

        public static string CreateRowTableEndInsideTable()
        {
            return "</table></td></tr>";
        }

        public static string CreateRowTable4colInsideTable(string value1, string value2, string value3, string value4)
        {
            return "<tr class='txtIte'><td>" + value1 + "</td>" +
                "<td>" + value2 + "</td>" +
                "<td>" + value3 + "</td>" +
                "<td>" + value4 + "</td></tr>";
        }

        /// <summary>
        /// Two cells, each spanning two columns, so the row lines up with the four-cell rows of the
        /// nested table. The header variant below does the same in bold.
        /// </summary>
        public static string CreateRowTable2colInsideTable(string value1, string value2)
        {
            return "<tr class='txtIte'><td colspan='2'>" + value1 + "</td>" +
                "<td colspan='2'>" + value2 + "</td></tr>";
        }

        /// <summary>
        /// One labelled cell spanning all four nested columns. The colon is written even when the
        /// label is empty.
        /// </summary>
        public static string CreateRowTable1colInsideTable(string item1, string value1)
        {
            return "<tr class='txtIte'><td colspan='4'><b>" + item1 + ":&nbsp;</b>" + value1 + "</td></tr>";
        }

        public static string CreateRowTable4colInsideTableHeader(string value1, string value2, string value3, string value4)
        {
            return "<tr class='txtIte'><td><b>" + value1 + "</b></td>" +
                "<td><b>" + value2 + "</b></td>" +
                "<td><b>" + value3 + "</b></td>" +
                "<td><b>" + value4 + "</b></td></tr>";
        }

        public static string CreateRowTable2colInsideTableHeader(string value1, string value2)
        {
            return "<tr class='txtIte'><td colspan='2'><b>" + value1 + "</b></td>" +
                "<td colspan='2'><b>" + value2 + "</b></td></tr>";
        }

        public static string CreateRowTableEnd()
        {
            return "</table><br><br><br>";
        }

        /// <summary>
        /// Appends numberOfBreakLines &lt;br /&gt; tags. A zero or negative count appends none.
        /// </summary>
        internal static string InsertMessage(string message, int numberOfBreakLines)
        {

            string result = message;
            for (int i = 0; i < numberOfBreakLines; i++)
                result += "<br />";

            return result;
        }

        /// <summary>
        /// Places the messages side by side as cells of a single-row table sized to the given
        /// percentage, then appends the breaks. An empty list yields a table with an empty row.
        /// </summary>
        internal static string InsertMessage(List<string> messageList, int spacePercentageBetweenMessages, int numberOfBreakLines)
        {
            string result = string.Empty;

            result += "<table width='" + spacePercentageBetweenMessages + "%'>";
            result += "<tr>";
            foreach (string message in messageList)
                result += "<td>" + message + "</td>";
            result += "</tr>";
            result += "</table>";

            for (int i = 0; i < numberOfBreakLines; i++)
                result += "<br />";

            return result;
        }

        /// <summary>
        /// Builds one bold header row and one data row, with every cell using the same colspan. The
        /// lists are written independently, so lists of different lengths give rows with different
        /// cell counts. Example: headers [A, B], columns [1, 2], width 50 and colspan 1 give a 50%
        /// table with A|B over 1|2.
        /// </summary>
        internal static string InsertTable(List<string> headersList, List<string> columnsList, int tableWidth,
            int tableBorder, string tableAlign, int columnsColspan, int numberOfBreakLines)
        {
            string tableResult = string.Empty;

            tableResult += "<table width='" + tableWidth + "%' align='" + tableAlign + "' border='" + tableBorder + "'>";
            tableResult += "<tbody>";

            tableResult += "<tr>";
            foreach (string header in headersList)
                tableResult += "<td colspan='" + columnsColspan + "'><b>" + header + "</b></td>";
            tableResult += "</tr>";

            tableResult += "<tr>";
            foreach (string column in columnsList)
                tableResult += "<td colspan='" + columnsColspan + "'>" + column + "</td>";
            tableResult += "</tr>";

            tableResult += "</tbody>";
            tableResult += "</table>";

            for (int i = 0; i < numberOfBreakLines; i++)
                tableResult += "<br />";

            return tableResult;
        }
    }
}
