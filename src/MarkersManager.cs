/*
 * Keeps at most one selected marker among the markers found under this object at start. A click
 * deselects the current marker before selecting the new one. An unclick clears whichever marker is
 * currently selected, whichever marker reported it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MarkersManager : AppObject
{
    private List<InvestmentMarker> markers = new List<InvestmentMarker>();

    [HideInInspector]
    public InvestmentMarker selectedMarker;

    public override void Start()
    {
        base.Start();

        markers.AddRange(GetComponentsInChildren<InvestmentMarker>());
    }

    public void OnMarkerUnclick(InvestmentMarker _selectedMarker)
    {
        if (selectedMarker == null)
            return;

        DeselectMarker(selectedMarker);
    }

    public void OnMarkerClick(InvestmentMarker _selectedMarker)
    {
        // Clicking the already selected marker deselects it here and then selects it again, so it
        // stays the manager's selected marker.
        if (selectedMarker != null)
            DeselectMarker(selectedMarker);

        SelectMarker(_selectedMarker);
        selectedMarker = _selectedMarker;
    }

    private void DeselectMarker(InvestmentMarker marker)
    {
        marker.Deselect();
        selectedMarker = null;
    }

    private void SelectMarker(InvestmentMarker marker)
    {
        marker.Select();
        selectedMarker = marker;
        StartCoroutine(MoveToPoint());
    }

    IEnumerator MoveToPoint()
    {
        yield return new WaitForSeconds(0.5f);
    }

    public void SetMarker(InvestmentMarker newMarker)
    {
    }
}
