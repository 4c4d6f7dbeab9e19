/*
 * A process-wide icon store keyed by URL, kept in insertion order and capped at MAX_SIZE by
 * dropping the oldest entry. Lookups scan the list and return null on a miss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IconsCache {

    public static int MAX_SIZE = 30;

    static List<CachedIcon> icons = new List<CachedIcon>();

	public IconsCache() {
		
	}

    public static void addIcon(String url, Texture2D tex)
    {
        // An existing URL keeps its first texture, and the new one is ignored.
        CachedIcon cached = icons.Find(p => p.url == url);

        if (cached == null)
        {
            icons.Add(new CachedIcon(url, tex));

        }

        //let remove first icon
        if (icons.Count > MAX_SIZE)
        {
            icons.RemoveAt(0);
        }
    }

    public static Texture2D get(String url)
    {
        CachedIcon cached = icons.Find(p => p.url == url);

        if (cached != null)
        {
            return cached.icon;
        } else
        {
            return null;
        }

       
    }


}

class CachedIcon {

    public Texture2D icon;
    public String url;

    public CachedIcon(String aUrl, Texture2D t)
    {
        url = aUrl;
        icon = t;
    }

}
