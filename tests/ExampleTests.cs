/*
 * Runs each demo program with its narration written to a StringWriter. The tests check key lines
 * of that text, and for the platformer demo also the enemy health it leaves behind.
 */
using System.IO;
using Xunit;

public class ExampleTests : SceneTest
{
    [Fact]
    public void PlatformerHeroRunsJumpsAndHitsTheEnemy()
    {
        StringWriter output = new StringWriter();
        Example.PlatformerScene scene = Example.Program.RunPlatformer(output);

        Assert.Contains("playing run", output.ToString());
        Assert.Contains("enemy's health goes from 3 to 2", output.ToString());
        Assert.Equal(2f, scene.enemyHealth.m_health);
    }

    [Fact]
    public void LDBoyCharmsTheAdultAndLeaves()
    {
        StringWriter output = new StringWriter();
        Example.Program.RunLD(output);

        Assert.Contains("approval 1.00", output.ToString());
        Assert.Contains("level 2 loads, adults charmed in all 1", output.ToString());
    }
}
