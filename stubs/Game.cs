// Stand-in for the game: its characters, its enemy health bars and its screen helpers.
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
    public bool m_boss, m_player;

    public bool IsBoss() => m_boss;

    public bool IsPlayer() => m_player;
}

public class EnemyHud
{
    private class HudData
    {
        public Character m_character;
        public GameObject m_gui;
        public bool m_isMount;
    }

    private readonly Dictionary<Character, HudData> m_huds = new Dictionary<Character, HudData>();

    public GameObject ShowHud(Character c, bool isMount)
    {
        var data = new HudData { m_character = c, m_gui = new GameObject(), m_isMount = isMount };
        m_huds[c] = data;
        return data.m_gui;
    }

    // As the game does each frame, puts each bar 100 pixels above its character's screen point.
    public void UpdateHuds()
    {
        foreach (var data in m_huds.Values)
        {
            var point = Utils.WorldToScreenPointScaled(Utils.GetMainCamera(), data.m_character.transform.position);
            point.y += 100f;
            data.m_gui.transform.position = point;
        }
    }
}

public static class Utils
{
    public static Camera MainCamera;

    public static Camera GetMainCamera() => MainCamera;

    // The world point is the screen point; z is the depth in front of the camera.
    public static Vector3 WorldToScreenPointScaled(Camera camera, Vector3 point) => point;
}
