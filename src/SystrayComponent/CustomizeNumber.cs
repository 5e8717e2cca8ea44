/*
 * Maps customization variant names to fixed integer codes; the codes are sparse, so a cast from an
 * unlisted code such as 2 gives an unnamed value.
 */
namespace SystrayComponent {
    internal enum CustomizeNumber {
        NA = 0,
        STD = 1,
        Zenvalio = 3,
        Welvolin_COML = 4,
        BRIRATIX = 5,
        Monster = 8,
        BRATEVEL = 9,
        SOLRELOR = 11,
        Welvolin = 17,
        Elsavia = 18,
        Fenvebex = 22,
        Cyberex = 23,
        Monster_GR = 32,
        BRABEVIA = 33,
        TorveDex = 36,
        QUADATIX = 37,
        TorvoMex = 38,
        Veldarex = 39,
        CYBELIO = 40,
        ZENDELIN = 41,
        NV = 42,
    }
}
