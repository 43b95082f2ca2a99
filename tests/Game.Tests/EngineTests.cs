/*
 * Covers two engine-level behaviours. One is the cleared-stage record in DataHolder and the
 * ResetDataHolder component that clears it. The other is the fade coroutines for the panel image
 * and the music, checked part way through a fade and after its set duration.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EngineTests : GameTest
{
    [Fact]
    public void ClearedStageNumberOnlyRisesUntilAResetDataHolderStarts()
    {
        Assert.Equal(-1, DataHolder.ClearedStageNumber);
        DataHolder.ClearedStageNumber = 2;
        // A lower value after a higher one is ignored.
        DataHolder.ClearedStageNumber = 1;
        Assert.Equal(2, DataHolder.ClearedStageNumber);

        Load(Scene.SceneName.GameOver);
        new GameObject("Reset").AddComponent<ResetDataHolder>();
        Host.Frame();

        Assert.Equal(-1, DataHolder.ClearedStageNumber);
    }

    [Fact]
    public void FadesRunAsCoroutinesForTheirSeconds()
    {
        Load(Scene.SceneName.GameOver);
        var panel = Find<FadePanel>();
        var image = panel.GetComponent<Image>();
        Host.Run(0.5f);
        // With no fade running, the panel's image stays disabled.
        Assert.False(image.enabled);

        panel.StartCoroutine(panel.FadeOut(0.5f));
        Host.Run(0.25f);
        Assert.True(image.enabled);
        Assert.InRange(image.color.a, 0.4f, 0.6f);
        Host.Run(0.3f);
        Assert.Equal(1f, image.color.a);

        panel.StartCoroutine(panel.FadeIn(0.5f));
        Host.Run(0.3f);
        Assert.True(image.enabled);
        Host.Run(0.25f);
        // A fade-in ends with the image disabled, not merely transparent.
        Assert.False(image.enabled);

        var music = Find<GameOverController>().music;
        music.volume = 0.8f;
        music.Play();
        panel.StartCoroutine(Audio.FadeOutMusic(music, 0.5f));
        Host.Run(0.25f);
        Assert.InRange(music.volume, 0.3f, 0.5f);
        Host.Run(0.3f);
        Assert.False(music.isPlaying);
        // The music stops once the fade ends, and its volume goes back to the 0.8 it started from.
        Assert.Equal(0.8f, music.volume);
    }
}
