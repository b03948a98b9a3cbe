namespace NortaZo.TC.DAL
{
    /// <summary>
    /// How the portal renders a graphic page (site.page_display_type, page.display_type).
    /// </summary>
    public enum PageDisplayType
    {
        PAGE_LEVEL_RENDER_WITH_FLASH = 0,
        PAGE_LEVEL_RENDER_WITH_HTML5 = 1
    }
}
