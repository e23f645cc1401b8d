/*
 * Runs pair matching on clicks. The first click selects an Objective and highlights it. A later
 * click on a different Objective with the same ID asks mapMatrix.BFSearch for a connection; on
 * success it plays explosions, applies gravity if enabled, clears both objects and scores. pointer
 * holds the selection, and the clickedEffect highlights are parked at (100,100,100) when hidden.
 */
using UnityEngine;

public class GameLogic
{
    public Matrix mapMatrix = new Matrix();
    public bool clickEvent = false;
    public bool disableEvent = false;
    public GameObject[] explosion;
    public GameObject lineRenderer;

    /// <summary>
    /// Selected Objective; SetPointer only assigns it for a single non-null argument, so
    /// SetPointer(null) hides highlights but keeps it.
    /// </summary>
    private Objective pointer;
    /// <summary>
    /// Needs at least two entries: index 0 marks p1 and index 1 marks p2.
    /// </summary>
    public GameObject[] clickedEffect;

    
    /// <summary>
    /// Places highlight 0 on p1 and highlight 1 on p2, moving either to Vector3.one * 100 when its
    /// argument is null.
    /// </summary>
    public void SetPointer(Objective p1 = null, Objective p2 = null)
    {
        if (p2 == null && p1 != null)
        {
            pointer = p1;
        }

        if (p1 == null)
        {
            clickedEffect[0].transform.position = Vector3.one * 100;
        }
        else
        {
            clickedEffect[0].transform.position = p1.transform.position;
        }

        if (p2 == null)
        {
            clickedEffect[1].transform.position = Vector3.one * 100;
        }
        else
        {
            clickedEffect[1].transform.position = p2.transform.position;
        }
    }
    
   
    
    public void OnClickedCallback(Objective callbackObject)
    {
        // While disableEvent is set, every click is ignored, selection included.
        if (disableEvent)
        {
            return;
        }
        
        
        if (pointer == null)
        {
            // A second highlight away from (100,100,100) is still showing, so both are hidden
            // first.
            if (clickedEffect[1].transform.position != Vector3.one * 100)
            {
                // Change pointer

                SetPointer(null);
            }

            SetPointer(callbackObject);
            
            AdsControl.instance.PlaySoundFX(AdsControl.instance.objFX);
        }
        else
        {
            // Clicking the already selected object again does nothing.
            if (pointer.GetInstanceID() != callbackObject.GetInstanceID())
            {
                bool check = false;
                
                if (pointer.ID == callbackObject.ID)
                {
                    // check stays false unless BFSearch finds a connection between the two.
                    MapData<Map>.instance.UpdateNode();
                   
                    mapMatrix.BFSearch(ref check, pointer, callbackObject, true);
                    
                    if (check)
                    {
                        // Explosion effect
                        
                        explosion[0].transform.position = pointer.transform.position;
                        explosion[1].transform.position = callbackObject.transform.position;

                        explosion[0].GetComponent<Animator>().SetTrigger("explosion");
                        explosion[1].GetComponent<Animator>().SetTrigger("explosion");
                        
                        
                        if (MapData<Map>.instance.useGravity)
                        {
                            // The higher object by y becomes SPointer and the lower EPointer;
                            // pointer at y 3 and callbackObject at y 1 gives SPointer = pointer's
                            // position, and equal heights favour pointer.
                            MapData<Map>.instance.SPointer = pointer.transform.position.y >= callbackObject.transform.position.y ? pointer.transform.position : callbackObject.transform.position;
                            MapData<Map>.instance.EPointer = pointer.transform.position.y >= callbackObject.transform.position.y ? callbackObject.transform.position : pointer.transform.position;

                            MapData<Map>.instance.UpdateGravity();
                        }
                        
                        
                        MapData<Map>.instance.ClearObject(pointer);
                        MapData<Map>.instance.ClearObject(callbackObject);

                        // Scores with the shared ID, read from pointer after ClearObject.
                        MapData<Map>.instance.UpdateScore(pointer.ID);
                        
                        SetPointer(null);
                        
                        AdsControl.instance.PlaySoundFX(AdsControl.instance.coinFX);



                    }
                    else
                    {
                        // Same ID but no connection, so the clicked object becomes the selection.
                        SetPointer(callbackObject);
                        
                        AdsControl.instance.PlaySoundFX(AdsControl.instance.wrongFX);


                    }
                    
                    // Change Map Current

                    MapData<Map>.instance.UpdateMap();

                }
                else
                {
                    // Different ID, so the selection moves to the clicked object.
                    SetPointer(callbackObject);
                    
                    AdsControl.instance.PlaySoundFX(AdsControl.instance.wrongFX);



                }
            }
        }
        
        
    }





    
   
}
