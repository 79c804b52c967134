using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The scripts and the stand-ins keep static state, and a run's working folder is the process's:
// one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Runs the program as the start does, in a working folder of the test's own.</summary>
static class Game {
	static StringWriter output;

	/// <summary>A first run: an empty working folder beside the tests, then the start's scene.</summary>
	public static void FirstRun (Action beforeStart = null) {
		string folder = Path.Combine (AppContext.BaseDirectory, "run");
		if (Directory.Exists (folder)) Directory.Delete (folder, true);
		Directory.SetCurrentDirectory (Directory.CreateDirectory (folder).FullName);
		NextRun (beforeStart);
	}

	/// <summary>
	/// The program started again in the same folder: static state as a new process has it, then
	/// what the test does before the start, then the start's scene.
	/// </summary>
	public static void NextRun (Action beforeStart = null) {
		Reset (typeof (Engine).Assembly, type => !type.Name.StartsWith ("<"));
		Reset (typeof (MenuShopManager).Assembly, type => type.IsSubclassOf (typeof (MonoBehaviour)));
		Console.SetOut (output = new StringWriter ());
		beforeStart?.Invoke ();
		Scene.Build ();
	}

	/// <summary>Does the start's commands; returns the last frame's GUI lines.</summary>
	public static List<string> Do (params string[] commands) {
		List<string> picture = null;
		foreach (string command in commands) {
			picture = Scene.Command (command);
		}
		return picture;
	}

	/// <summary>What this run has printed.</summary>
	public static string Printed { get { return output.ToString (); } }

	// What a new process has: the stand-ins' and the scripts' static fields back to their defaults,
	// their collections emptied.
	static void Reset (Assembly assembly, Func<Type, bool> keepsState) {
		foreach (Type type in assembly.GetTypes ().Where (keepsState)) {
			foreach (FieldInfo field in type.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (field.IsLiteral) continue;
				if (!field.IsInitOnly) field.SetValue (null, field.FieldType.IsValueType ? Activator.CreateInstance (field.FieldType) : null);
				else field.FieldType.GetMethod ("Clear", Type.EmptyTypes)?.Invoke (field.GetValue (null), null);
			}
		}
	}
}
