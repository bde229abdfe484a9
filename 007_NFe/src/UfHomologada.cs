namespace Nfe
{
    /// <summary>
    /// UF do servidor da SEFAZ (valor: código IBGE da UF)
    /// </summary>
    public enum UfHomologada
    {
        /// <summary>
        /// default(UfHomologada) is 0, which has no member and makes every UtilUrls method throw.
        /// </summary>
        RO = 11,
        AC = 12,
        AM = 13,
        RR = 14,
        PA = 15,
        MA = 21,
        PI = 22,
        CE = 23,
        RN = 24,
        PB = 25,
        PE = 26,
        SE = 28,
        BA = 29,
        MG = 31,
        RJ = 33,
        SP = 35,
        PR = 41,
        RS = 43,
        MS = 50,
        MT = 51,
        GO = 52,
        DF = 53
    }
}
