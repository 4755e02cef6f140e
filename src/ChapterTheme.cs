/// <summary>
/// Chapter theme, parsed by name from ChapterInfo.theme.
/// </summary>
public enum ChapterTheme
{
    Practice,
    Hammer,
    Sacrifice,
}
