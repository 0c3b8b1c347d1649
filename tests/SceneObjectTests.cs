/*
 * Tests marker labels, marker selection, label scaling and facing, pinch and drag on the model,
 * and panel animations. It inherits host and Camera from Investment. Labels count as shown when
 * their child Canvas is enabled, and only a shown label takes clicks.
 */
using UnityEngine;
using Xunit;

public class SceneObjectTests : Investment
{
    bool LabelShown(int marker) => host.Markers[marker].GetComponentInChildren<Canvas>().enabled;

    [Fact]
    public void OnlyALabelInClearViewShowsAndTakesClicks()
    {
        // From the starting camera, marker 0 is in clear view and marker 1 is not, so clicking
        // marker 1 selects nothing and a second click on marker 0 deselects it.
        Assert.True(LabelShown(0));
        Assert.False(LabelShown(1));
        host.Markers[0].Click();
        Assert.True(host.Markers[0].isSelected);
        host.Markers[0].Click();
        host.Markers[1].Click();
        Assert.False(host.Markers[0].isSelected || host.Markers[1].isSelected);

        // After moving the camera and running one frame, the visibility of the two labels is
        // swapped.
        Camera.position = new Vector3(0, 8, 25);
        host.Frame();
        Assert.False(LabelShown(0));
        Assert.True(LabelShown(1));
    }

    [Fact]
    public void TheManagerKeepsOneSelectionAtATime()
    {
        // Selecting a second marker deselects the first, and unclicking with null clears the
        // selection.
        host.MarkersManager.OnMarkerClick(host.Markers[0]);
        host.MarkersManager.OnMarkerClick(host.Markers[1]);
        Assert.False(host.Markers[0].isSelected);
        Assert.True(host.Markers[1].isSelected);
        Assert.Same(host.Markers[1], host.MarkersManager.selectedMarker);

        host.MarkersManager.OnMarkerUnclick(null);
        Assert.False(host.Markers[1].isSelected);
        Assert.Null(host.MarkersManager.selectedMarker);
    }

    [Fact]
    public void ALabelGrowsWithItsDistanceAndFacesAsTheCameraDoes()
    {
        host.Drag(new Vector2(900, 500), new Vector2(600, 500));
        Transform label = host.Markers[0].GetComponentInChildren<Canvas>().transform;

        // Scale is the camera distance divided by 120, so a label 60 units away gets a scale of
        // 0.5.
        Assert.Equal(Vector3.Distance(label.position, Camera.position) / 120f, label.localScale.x, 3);
        Assert.Equal(Camera.forward, label.forward);
        Assert.Equal(Camera.up, label.up);
    }

    [Fact]
    public void TwoFingersScaleTheModelWithinItsLimitsAndOneTurnsItByItsMovement()
    {
        host.Pinch(600, 200);
        Assert.Equal(0.6f, host.Model.localScale.x, 3);
        // Repeated pinches stop at the limits of 5 and 0.5.
        for (int i = 0; i < 3; i++)
            host.Pinch(100, 1900);
        Assert.Equal(Vector3.one * 5f, host.Model.localScale);
        for (int i = 0; i < 3; i++)
            host.Pinch(1900, 100);
        Assert.Equal(Vector3.one * 0.5f, host.Model.localScale);

        // A 300-pixel drag to the left turns the model to 30 degrees; a 200-pixel drag to the
        // right then brings it to 10.
        host.Drag(new Vector2(900, 500), new Vector2(600, 500));
        Assert.Equal(30f, host.Model.eulerAngles.y, 3);
        host.Drag(new Vector2(1200, 900), new Vector2(1400, 900));
        Assert.Equal(10f, host.Model.eulerAngles.y, 3);
    }

    [Fact]
    public void AnimationsEndAtTheirTargets()
    {
        var panel = (RectTransform)host.Panel.transform;
        host.Execute("play");
        host.Frame(30);
        // Partway through, the panel lies strictly between its start and its target.
        Assert.InRange(panel.anchoredPosition.x, 1f, 299f);
        host.Frame(40);
        Assert.Equal(new Vector2(300, 0), panel.anchoredPosition);
        Assert.Equal(90f, host.Icon.transform.eulerAngles.z, 3);

        // Played again with toCurrent set, the panel still ends at (300, 0).
        host.Panel.toCurrent = true;
        host.Panel.Play();
        host.Frame(70);
        Assert.Equal(new Vector2(300, 0), panel.anchoredPosition);
    }
}
