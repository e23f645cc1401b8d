using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class Map {
  /// <summary>
  /// Closes the lines behind the two places in SPointer and EPointer toward the gravity side, or
  /// in Endless deals a new pair onto them. It runs before GameLogic clears the matched pair.
  /// </summary>
  IEnumerator Gravity () {
    if (gravity == global::Gravity.Endless) {
      // A new pair of one kind, drawn as Start draws a new board's kinds.
      var t = Random.Range (0, typeLength);
      if (t == 3 || t == 47) {
        t = 2;
      }
      foreach (var place in new[] { SPointer, EPointer }) {
        var obj = Instantiate (Resources.Load ("obj", typeof (Objective)) as Objective
          , place
          , Quaternion.identity
          , transform) as Objective;
        obj.ID = t;
        objList.Add (obj);
      }
      yield break;
    }

    // Up and Down close a column, Left and Right a row. The sign points from the gravity side
    // toward the side away from it.
    var vertical = gravity == global::Gravity.Up || gravity == global::Gravity.Down;
    var away = gravity == global::Gravity.Down || gravity == global::Gravity.Left ? 1 : -1;
    var moving = objList.Where (obj => obj.transform.position != SPointer && obj.transform.position != EPointer).ToList ();
    moving.ForEach (obj => obj.destination = obj.transform.position);

    // Each cleared place is closed in turn: the tiles beyond it, nearest first, each take the
    // place the one before it held.
    foreach (var place in new[] { SPointer, EPointer }) {
      var line = moving.Where (obj => vertical
          ? obj.destination.x == place.x && (obj.destination.y - place.y) * away > 0
          : obj.destination.y == place.y && (obj.destination.x - place.x) * away > 0)
        .OrderBy (obj => vertical ? (obj.destination.y - place.y) * away : (obj.destination.x - place.x) * away)
        .ToList ();
      var free = place;
      foreach (var obj in line) {
        var held = obj.destination;
        obj.destination = free;
        free = held;
      }
    }

    moving = moving.Where (obj => obj.destination != obj.transform.position).ToList ();
    if (moving.Count == 0) {
      yield break;
    }

    gameLogic.disableEvent = true;
    float step = 0;
    while (step < 1) {
      step += 0.015f;
      foreach (var obj in moving) {
        obj.transform.position = Vector3.Lerp (obj.transform.position, obj.destination, step);
      }
      yield return new WaitForSeconds (0.016f);
    }
    moving.ForEach (obj => obj.transform.position = obj.destination);

    gameLogic.disableEvent = false;
    UpdateMap ();
  }
}
