namespace BririRo
{
    /// <summary>
    /// Comparison a Parameter stands for in a generated filter, e.g. Equal gives "FIELD=:NAME".
    /// </summary>
    public enum EParaOper
    {
        Equal = 0,
        NotEqual = 1,
        LessThan = 2,
        GreatThan = 3,

        // Short names the Oracle factory's filter uses for the same four comparisons.
        Eq = Equal,
        Ne = NotEqual,
        Less = LessThan,
        Greater = GreatThan,

        // The Spanish name a hotel filter uses for Equal.
        Igual = Equal,
    }
}
