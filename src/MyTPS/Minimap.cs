/*
 * Keeps a top-down minimap centred on the player: each frame it moves the player marker and the
 * map camera to the player's x/z, turns the map with the main camera's yaw, and places one icon
 * for each tracked object. objs and objsIcons are parallel lists, so an object and its icon share
 * an index; AddObject, RemoveObject and RemoveAll keep them in step. ForBigMap rescales the
 * markers when the large map is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyTPS
{
  public class Minimap : MonoBehaviour
  {
    public static Minimap inst;
    public Transform playerIndicatorTransform;
    public Transform player;
    public RectTransform map;
    public Transform cam;
    public Transform mapCam;
    public GameObject baseIcon;
    public GameObject enemyIcon;
    public GameObject carIcon;
    public List<Transform> objs;
    private List<Transform> objsIcons;
    /// <summary>
    /// Parent for new icons, set in Awake, so AddObject needs Awake to have run.
    /// </summary>
    private static Transform tr;

    public void Awake()
    {
      this.objs = new List<Transform>();
      this.objsIcons = new List<Transform>();
      Minimap.tr = this.transform;
      Minimap.inst = this;
    }

    public void AddPolice(Transform pol)
    {
    }

    public void RemovePolice(Transform pol)
    {
    }

    /// <summary>
    /// Duplicates are ignored, and only ids 0, 1 and 4 have an icon prefab; any other id returns
    /// without tracking the object.
    /// </summary>
    public void AddObject(Transform pol, int id)
    {
      if (this.objs.Contains(pol))
        return;
      GameObject icon = null;
      switch (id)
      {
        case 0:
          icon = UnityEngine.Object.Instantiate<GameObject>(this.enemyIcon, Minimap.tr);
          break;
        case 1:
          icon = UnityEngine.Object.Instantiate<GameObject>(this.baseIcon, Minimap.tr);
          break;
        case 2:
          break;
        case 3:
          break;
        case 4:
          icon = UnityEngine.Object.Instantiate<GameObject>(this.carIcon, Minimap.tr);
          break;
        case 5:
          break;
      }
      if (icon == null)
        return;
      this.objs.Add(pol);
      this.objsIcons.Add(icon.transform);
    }

    public void AddMisObject(Transform pol, int id)
    {
    }

    public void RemoveObject(Transform pol)
    {
      if (pol == null || !this.objs.Contains(pol))
        return;
      // The index is read before Remove so that the matching icon can still be found; the icon is
      // destroyed only if it still exists.
      int index = this.objs.IndexOf(pol);
      this.objs.Remove(pol);
      if (this.objsIcons[index])
        UnityEngine.Object.Destroy(this.objsIcons[index].gameObject);
      this.objsIcons.RemoveAt(index);
    }

    public void RemoveAll()
    {
      this.objs.Clear();
      foreach (Transform icon in this.objsIcons)
        UnityEngine.Object.Destroy(icon.gameObject);
      this.objsIcons.Clear();
    }

    private void Update()
    {
      this.map.eulerAngles = new Vector3(0.0f, 0.0f, this.cam.eulerAngles.y);
      // The marker sits at y -80 and icons at -90, below the map camera at y 40, which follows the
      // player.
      this.playerIndicatorTransform.position = new Vector3(this.player.position.x, -80f, this.player.position.z);
      this.playerIndicatorTransform.rotation = Quaternion.Euler(90f, this.player.eulerAngles.y, 0.0f);
      this.mapCam.position = new Vector3(this.player.position.x, 40f, this.player.position.z);
      if (this.objs.Count == 0)
        return;
      for (int index = 0; index < this.objs.Count; ++index)
      {
        // 2116 is 46 squared. Objects within 46 units show at their own position; farther ones are
        // pinned to a 46-unit ring around the marker in their direction, e.g. one 100 units east
        // shows 46 units east of the marker.
        if ((this.objs[index].position - this.player.position).sqrMagnitude < 2116f)
        {
          this.objsIcons[index].position = new Vector3(this.objs[index].position.x, -90f, this.objs[index].position.z);
          this.objsIcons[index].rotation = Quaternion.Euler(90f, this.cam.eulerAngles.y, 0.0f);
        }
        else
        {
          Vector3 normalized = (this.objs[index].position - this.player.position).normalized;
          Vector3 position = this.playerIndicatorTransform.position + 46f * normalized;
          position.y = this.playerIndicatorTransform.position.y;
          this.objsIcons[index].position = position;
          this.objsIcons[index].rotation = Quaternion.Euler(90f, this.cam.eulerAngles.y, 0.0f);
        }
      }
    }

    /// <summary>
    /// The big map uses scale 15 with icons at their true positions and a fixed north-up rotation;
    /// the small map only restores scale 3.6 and leaves positions to Update.
    /// </summary>
    public void ForBigMap(bool high)
    {
      if (high)
      {
        this.playerIndicatorTransform.localScale = new Vector3(15f, 15f, 1.2f);
        for (int index = 0; index < this.objsIcons.Count; ++index)
        {
          this.objsIcons[index].position = new Vector3(this.objs[index].position.x, -90f, this.objs[index].position.z);
          this.objsIcons[index].rotation = Quaternion.Euler(90f, 0.0f, 0.0f);
          this.objsIcons[index].localScale = new Vector3(15f, 15f, 1.2f);
        }
      }
      else
      {
        this.playerIndicatorTransform.localScale = new Vector3(3.6f, 3.6f, 1.2f);
        for (int index = 0; index < this.objsIcons.Count; ++index)
          this.objsIcons[index].localScale = new Vector3(3.6f, 3.6f, 1.2f);
      }
    }
  }
}
