/*
 * Once a second, feeds three random values between RangeStart and RangeEnd to the Rotater and
 * appends the tip object's world position and rotation as one text line to a file under the
 * persistent data path.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class Agent1 : MonoBehaviour
{
    public Rotater rotater;

    public float RangeStart = 0f;
    public float RangeEnd = 15f;
    public string fileName = "tipData.txt";
    public GameObject tipObject; // Assign this in the inspector for easier logging

    void Start()
    {
        StartCoroutine(ApplyRotationsPeriodically());
    }

    IEnumerator ApplyRotationsPeriodically()
    {
        while (true)
        {
            if (rotater != null)
                {
                    rotater.ApplyNewRotations(Random.Range(RangeStart, RangeEnd), Random.Range(RangeStart, RangeEnd), Random.Range(RangeStart, RangeEnd));
                    // Logged in the same frame as the rotation call, so when the Rotater animates,
                    // the recorded pose is not the final one.
                    LogTipObjectData();
                }
            yield return new WaitForSeconds(1f);
        }
    }

    void LogTipObjectData()
    {
        if (tipObject != null)
        {
            string filePath = Path.Combine(Application.persistentDataPath, fileName);
            string data = $"Position: {tipObject.transform.position}, Rotation: {tipObject.transform.rotation}\n";

            // Appends, so lines from earlier runs stay in the file.
            File.AppendAllText(filePath, data);
            Debug.Log("Tip object data logged to " + filePath);
        }
    }
}
