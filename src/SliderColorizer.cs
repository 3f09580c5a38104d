/*
 * Colors the attached UISlider from the parameters JSON. It follows jsonRoute key by key and
 * passes the result to MenuState.GetColor.
 */
using UnityEngine;

public class SliderColorizer : MonoBehaviour
{

    public string[] jsonRoute;

    void Start()
    {
        var renderer = GetComponent<UISlider>();
        var json = MenuState.jsonParamsRoot;
        for (int i = 0; i < jsonRoute.Length; i++) {
            json = json.GetObject(jsonRoute[i]);
        }
        renderer.SetColor(MenuState.GetColor(json));
    }
}
