// Each test starts the game as the README's start does and types the player's commands.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play
{
    readonly StringWriter output = new();

    protected Play()
    {
        System.Console.SetOut(output);
        Skins.hasRider = true;
        Skins.pigTexture = null;
        AnimalRun.firstTime = true;
        Game.Start();
    }

    /// <summary>Types the commands and returns what the game printed meanwhile.</summary>
    protected string Run(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (var command in commands) Game.Do(command);
        return output.ToString();
    }

    protected static GameObject Named(string name) => Engine.objects.First(o => o.name == name);

    protected static T Script<T>(string name) where T : class => Named(name).GetComponent<T>();
}
