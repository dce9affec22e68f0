// an item whose picture is loaded through WWWUtils.getCachedWWWAndLoadCR and handed back to it
public class WwwLoaderItemBase
{
}
