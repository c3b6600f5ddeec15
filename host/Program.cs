using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args) {
		GameHost.Boot();
		// The splash loader's first seconds before the first typed line.
		Engine.Run(5f);
		string _line;
		while((_line = Console.ReadLine()) != null) {
			if(!GameHost.Execute(_line, Console.Out)) {
				return 0;
			}
		}
		Engine.Quit();
		return 0;
	}
}
