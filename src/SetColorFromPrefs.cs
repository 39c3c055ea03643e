/*
 * Colours the goat's skinned mesh from PlayerPrefs. The invisible option selects materialz[1] in
 * white; otherwise materialz[0] gets the saved RGB colour, or white if any channel key is missing.
 * With disco mode on, a random colour replaces either choice every 0.1 seconds.
 */
using UnityEngine;

public class SetColorFromPrefs : MonoBehaviour {

    SkinnedMeshRenderer _renderer;

    Color goatColor;

    private bool discoGoat = false;

    public Material[] materialz;

    // Use this for initialization
    void Start()
    {
        _renderer = gameObject.GetComponent<SkinnedMeshRenderer>();
        // The -1 default means a missing key counts as not invisible.
        if (PlayerPrefs.GetInt("INVISIBLE_GOAT", -1) == 1)
        {
            _renderer.material = materialz[1];
            _renderer.material.color = Color.white;
        }
        else
        {
            _renderer.material = materialz[0];
            getSavedColor();
        }
        discoGoat = false;
        if (PlayerPrefs.HasKey("DISCO_GOAT") && PlayerPrefs.GetInt("DISCO_GOAT") == 1)
        {
            goatColor =  new Color(Random.value, Random.value, Random.value);
            discoGoat = true;
            InvokeRepeating("randomColorChange", 0.1f, 0.1f);
        }
    }

    /// <summary>
    /// Picks new random RGB channels on each repeat.
    /// </summary>
    private void randomColorChange()
    {
        goatColor.r = Random.value;
        goatColor.g = Random.value;
        goatColor.b = Random.value;
        _renderer.material.color = goatColor;
    }

    private void getSavedColor()
    {
        if (PlayerPrefs.HasKey("GOAT_COLOR_R") && PlayerPrefs.HasKey("GOAT_COLOR_G") && PlayerPrefs.HasKey("GOAT_COLOR_B"))
        {
            goatColor = new Color(PlayerPrefs.GetFloat("GOAT_COLOR_R"), PlayerPrefs.GetFloat("GOAT_COLOR_G"), PlayerPrefs.GetFloat("GOAT_COLOR_B"));
        }
        else 
        {
            goatColor = Color.white;
        }
        _renderer.material.color = goatColor;
    }
}
