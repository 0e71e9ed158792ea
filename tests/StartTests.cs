/*
 * Loads the pen, then the run, and checks that every listed script has each public instance field
 * declared on its own class set.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class StartTests : Play
{
    static void AllWired(params MonoBehaviour[] scripts)
    {
        foreach (var script in scripts)
            foreach (var field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                Assert.True(field.GetValue(script) != null, $"{script.GetType().Name}.{field.Name} is not wired");
    }

    [Fact]
    public void LoadsThePenThenTheRunWithEveryFieldWired()
    {
        AllWired(Script<Animal>("Animal"), Script<Skins>("Settings"), Script<Menu>("Menu"), Script<MyHelp>("helpWindow"),
            Script<MyCamera>("Main Camera"), Script<iGUICode_pig>("root1"));
        Application.LoadLevel("fly");
        Assert.Contains("[scene] fly", Run("wait 0.1"));
        AllWired(Script<AnimalRun>("runner"), Script<BuildTrack>("BuildTrack"), Script<PlayerCamera>("Main Camera"),
            Script<Menu>("Menu"), Script<MyHelp>("helpWindow"));
    }
}
