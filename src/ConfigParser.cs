/*
 * Loads level maps from an XML file: each config/maps/map element becomes a GameMap with an
 * integer id, width and height, its data text, and that text turned into a flat row-major int
 * array by parseMap. parseConfig only fixes the path to config.xml under the streaming assets
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Xml;

public static class ConfigParser
{
	public static List<GameMap> parseConfig()
	{
		LogLog.Log("Parse config file...");
		var configMaps = Parse(UnityEngine.Application.streamingAssetsPath + "/config.xml");

		return configMaps;
	}

	public static List<GameMap> Parse(string pathToFile)
	{
		LogLog.Log("Trying to parse: " + pathToFile);

		XmlDocument xmlDoc = new XmlDocument();
		// With no resolver, external resources that the XML refers to are not fetched while
		// loading.
		xmlDoc.XmlResolver = null;

		xmlDoc.Load(pathToFile);

		XmlNodeList levelNodeList = xmlDoc.DocumentElement.SelectNodes("//config/maps/map");
		List<GameMap> gameMaps = new List<GameMap>();
		foreach (XmlNode levelNode in levelNodeList)
		{
			GameMap gameMap = new GameMap();

			gameMap.id = Convert.ToInt32(levelNode.Attributes["id"].InnerText);
			gameMap.width = Convert.ToInt32(levelNode.Attributes ["width"].InnerText);
			gameMap.height = Convert.ToInt32(levelNode.Attributes ["height"].InnerText);
			gameMap.data = levelNode.SelectSingleNode ("data").InnerText;

			gameMap.mapArray = parseMap (gameMap.width, gameMap.height, gameMap.data);

			gameMaps.Add(gameMap);
		}

		return gameMaps;
	}

	private static int[] parseMap(int width, int height, string data)
	{
		char[] delimiterChars = {','};
		string[] mapStrSplited = data.Split (delimiterChars);
		List<byte> dataSplited = new List<byte>();
		foreach (string currentVal in mapStrSplited) 
		{
			byte b = Convert.ToByte(currentVal.Trim());
			dataSplited.Add (b);
		}
		int[] mapArray = new int[height * width];
		int it = 0;
		for (int i = 0; i < height; i++) 
		{
			for (int j = 0; j < width; j++) 
			{
				// it rises in step with i*width+j, so values are copied in file order. With width
				// 3, height 2 and "1,2,3,4,5,6", the value 4 lands at index 3 (row 1, column 0).
				// Fewer than width*height values throws, and extra values are ignored.
				mapArray [i * width + j] = dataSplited [it++];
			}
		}
		return mapArray;
	}
}
