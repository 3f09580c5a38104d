/*
 * Colors the attached SpriteText from the parameters JSON. It walks jsonRoute one key at a time
 * from the root and passes the final object to MenuState.GetColor.
 */
using UnityEngine;

public class GameplayTextColorizer : MonoBehaviour
{

    public string[] jsonRoute;

    void Start()
    {
        var renderer = GetComponent<SpriteText>();
        var json = MenuState.jsonParamsRoot;
        for (int i = 0; i < jsonRoute.Length; i++) {
            json = json.GetObject(jsonRoute[i]);
        }
        renderer.SetColor(MenuState.GetColor(json));
    }
}
