using System;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then runs one command a line from standard input and prints the
/// screen after each, until the input ends or the game quits.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Host host = new Host();
		Console.Write(host.Do("wait 0.02"));
		string line;
		while(!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			Console.Write(host.Do(line));
		}
	}
}
