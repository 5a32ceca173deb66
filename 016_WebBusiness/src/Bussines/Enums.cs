/*
 * Declares the codes used to describe query filters: comparison operators, sort direction and
 * aggregate functions. Members are listed out of numeric order, so each value is set explicitly.
 */
namespace WebBusiness.Bussines
{
    public enum FilterOperator
    {
        foBetween = 4,
        foBigguerOrEqual = 2,
        foEqual = 0,
        foIn = 5,
        foIsNotNull = 7,
        foIsNull = 6,
        foLike = 1,
        foLowerOrEqual = 3,
        foManual = 9,
        foReportRange = 8
    }

    public enum FilterOrderDirection
    {
        fodAscending = 1,
        fodDescending = 2,
        fodNone = 0
    }

    public enum HavingOperator
    {
        hoAverage = 3,
        hoMaximum = 1,
        hoMinimum = 2,
        hoSumatory = 0
    }
}
