/*
 * Checks that OutlinePlayer, playing forward, raises a material's _Outline from nothing toward
 * OutlineValueFull over time. It must end on the full value and the full outline color.
 */
using UnityEngine;
using Xunit;

public class GameTests : EngineTest
{
    [Fact]
    public void OutlinePlayer_PlayingForward_DrivesTheOutlineFromEmptyToFull()
    {
        OutlinePlayer player = null;
        Host.LoadScene(() =>
        {
            var outlined = new GameObject("Outlined");
            outlined.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Outlined"));
            player = outlined.AddComponent<OutlinePlayer>();
        });
        player.isPlayingForward = true;
        Host.Step();
        Material material = player.renderer.material;
        // After one step the outline has started but is not yet near full: above zero and at most
        // 99% of the full value.
        Assert.InRange(material.GetFloat("_Outline"), 0.00001f, player.OutlineValueFull * 0.99f);
        Host.Run(1f);
        Assert.Equal(player.OutlineValueFull, material.GetFloat("_Outline"));
        Assert.Equal(player.OutlineColorFull, material.GetColor("_OutlineColor"));
    }
}
