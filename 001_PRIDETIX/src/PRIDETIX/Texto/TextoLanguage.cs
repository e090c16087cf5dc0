/*
 * Languages the text system can select; values run from English at 0 to Polish at 11.
 */
namespace PRIDETIX.Texto {
    public enum TextoLanguage{
        English,
        French,
        Italian,
        German,
        Spanish,
        LatinSpanish,
        BrazilianPortuguese,
        SimplifiedChinese,
        Russian,
        Japanese,
        Arabic,
        Polish
    };

}
