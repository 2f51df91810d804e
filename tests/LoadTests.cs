/*
 * Starts from a written config: time scale 50 shows clamped to 20, run scale 0 raised to 1, and
 * EXP scale 2 turns 10 exp into 20.
 */
using Xunit;

namespace tests
{
  public class LoadTests : PluginTest
  {
    [Fact]
    public void Config_is_read_and_clamped_and_patches_are_on()
    {
      Start("[Settings]\nTimeScale = 50\nRunScale = 0\nEXPScale = 2\n");
      Press();
      Assert.Contains("Time Speed Scale: 20", Screen);
      Assert.Contains("Run Speed Scale: 1", Screen);
      Assert.Contains("EXP Gain Scale: 2", Screen);
      StatPlayer.instance.GainExpAction(10);
      Assert.Equal(20, StatPlayer.instance.exp);
    }
  }
}
