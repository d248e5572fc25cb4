namespace SteelAssaultCs.Audio
{
    /// <summary>
    /// The songs an area can play (Level.LEVEL_DATA's song). None is silence; every other value
    /// plays Media/Music/&lt;name&gt;.wav.
    /// </summary>
    enum MusicID
    {
        None,
        TributeLogo
    }
}
