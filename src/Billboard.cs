using UnityEngine;

public class Billboard : MonoBehaviour {

    public void Start() {
        // earlier I was having problem with negative scales - now I found out why.
        // To have billboard effect, I have to attach the billboard script to a new root transform
        // So all rescaling on this parent container, so it has no bad effect to the particle component
        Transform parent = this.transform.parent;

        myContainer = new GameObject();
        myContainer.name = "Billboard:" + this.transform.gameObject.name;
        myContainer.transform.position = this.transform.position;

        // instead of direct parenting, we use reverse parenting ...
        this.transform.SetParent(myContainer.transform);
        // The container takes over the old parent, so scaling stays on this object and rotation
        // stays on the container.
        myContainer.transform.parent = parent;
    }

    public Camera m_Camera;
    public bool Active;
    public Vector3 billboardReverseScale = new Vector3 (120, 120, 120);

    GameObject myContainer;

    void Update() {
        if (!Active)
            return; 

        //Billboard.Rescale
        float d = Vector3.Distance(this.transform.position, m_Camera.transform.position);
        // Scale grows with camera distance so the label keeps a steady on-screen size, e.g. d =
        // 240 with 120 per axis gives a scale of 2.
        this.transform.localScale = new Vector3(d / billboardReverseScale.x, d / billboardReverseScale.y, d / billboardReverseScale.z);
        // The container copies the camera's facing rather than aiming at the camera, so the label
        // stays parallel to the view plane.
        myContainer.transform.LookAt(myContainer.transform.position + m_Camera.transform.rotation * Vector3.forward, m_Camera.transform.rotation * Vector3.up);
    }
}
