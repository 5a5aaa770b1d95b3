/*
 * Shows one string on a main TextMesh, an optional child TextMesh and an optional background
 * panel. Missing references are found from the object and its children in Start or on the first
 * text access. Setting text writes both meshes and grows the panel to cover the child text.
 * wrapText breaks a string into lines of about 28 characters before setting it.
 */
using System;
using LitJson;
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class MooSubText : MonoBehaviour
{
    public TextMesh mainMesh;
    public TextMesh subMesh;
    public GameObject backPanel;
    private string _text;

    private void findSubParts()
    {
        if (this.mainMesh == null)
        {
            this.mainMesh = base.GetComponent<TextMesh>();
        }
        if (this.subMesh == null)
        {
            // With several child TextMeshes, the last one in child order is used.
            foreach (Transform child in base.transform)
            {
                TextMesh component = child.GetComponent<TextMesh>();
                if (component != null)
                {
                    this.subMesh = component;
                }
            }
        }
        if (this.backPanel == null)
        {
            foreach (Transform child in base.transform)
            {
                if (child.name.ToLower() == "backpanel")
                {
                    this.backPanel = child.gameObject;
                }
            }
        }
    }

    /// <summary>
    /// Greedy word wrap: each word is appended with a leading space until the line would pass
    /// lineLength, then the line is closed with a newline. Example: "hello world" with 28 builds "
    /// hello world". Substring(1) then drops the leading space, or the newline when the first word
    /// alone is too long, and returns "hello world".
    /// </summary>
    private string ResolveTextSize(string input, int lineLength)
    {
        string[] words = input.Split(new char[] { ' ' });
        string wrapped = string.Empty;
        string line = string.Empty;
        foreach (string word in words)
        {
            string candidate = line + " " + word;
            if (candidate.Length > lineLength)
            {
                wrapped = wrapped + line + "\n";
                line = word;
            }
            else
            {
                line = candidate;
            }
        }
        wrapped = wrapped + line;
        return wrapped.Substring(1, wrapped.Length - 1);
    }

    private void Start()
    {
        this.findSubParts();
    }

    public string text
    {
        get
        {
            if (this.mainMesh == null)
            {
                this.findSubParts();
            }
            // A stored non-empty string wins over the mesh's own text, so a value set through this
            // property reads back unchanged.
            if (!string.IsNullOrEmpty(this._text))
            {
                return this._text;
            }
            if (this.mainMesh != null)
            {
                return this.mainMesh.text;
            }
            return "not initialised";
        }
        set
        {
            if (this.mainMesh == null)
            {
                this.findSubParts();
            }
            this._text = value;
            if (this.mainMesh)
            {
                this.mainMesh.text = this._text;
            }
            if (this.subMesh)
            {
                this.subMesh.text = this._text;
            }
            if (this.backPanel && this.subMesh)
            {
                // Bounds is a copy, so the panel is scaled and moved to cover the text's bounds.
                Bounds panelBounds = this.backPanel.renderer.bounds;
                Vector3 oldSize = panelBounds.size;
                panelBounds.Encapsulate(this.subMesh.renderer.bounds);
                // The scale grows by the ratio of new size to old: a 2 by 1 panel whose union with
                // the text is 3 by 1 has its x scale multiplied by 1.5. Encapsulate only ever
                // enlarges, so the panel is never shrunk here.
                this.backPanel.transform.localScale = Vector3.Scale(this.backPanel.transform.localScale, new Vector3(panelBounds.size.x / oldSize.x, panelBounds.size.y / oldSize.y, 1f));
                this.backPanel.transform.position = new Vector3(panelBounds.center.x, panelBounds.center.y, this.backPanel.transform.position.z);
            }
        }
    }

    public string wrapText
    {
        get
        {
            return this.text;
        }
        set
        {
            this.text = this.ResolveTextSize(value, 28);
        }
    }
}
