/*
 * Sends a 3D position to an HTTP API and turns the reply into new rotations on the linked
 * Rotater2. The position comes either from pressing S, which uses the sphere's offset from
 * startObject, or from a caller of GetInputsForPosition. Both paths format the position as "x, y,
 * z" text and start their own request coroutine, so repeated calls can have several requests in
 * flight at once. A reply must be JSON holding a nine-float "vector" array, which is passed in
 * order to ApplyNewRotations.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class SendMessageAndGetVector : MonoBehaviour
{
    private string apiUrl = "http://127.0.0.1:5000/get_vector";
    public Rotater2 rotater;
    public Transform sphere; // Assign the sphere object in the Unity Editor
    public Transform startObject; // Assign the starting object in the Unity Editor

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            // Calculate the target position (3D)
            Vector3 targetPosition = sphere.position - startObject.position;
            float x = targetPosition.x;
            float y = targetPosition.y;
            float z = targetPosition.z;


            // The invariant culture keeps '.' as the decimal separator, so the three parts stay
            // apart whatever the current culture.
            string message = System.FormattableString.Invariant($"{x}, {y}, {z}");
            StartCoroutine(SendMessageToAPIAndGetVector(message));
        }
    }

    // Sends the given position to the API
    public void GetInputsForPosition(Vector3 position)
    {
        // Unlike the key path, the position is sent as given, not made relative to startObject.
        float x = position.x;
        float y = position.y;
        float z = position.z;

        // Create the message for the API
        string message = System.FormattableString.Invariant($"{x}, {y}, {z}");
        StartCoroutine(SendMessageToAPIAndGetVector(message));
    }

    IEnumerator SendMessageToAPIAndGetVector(string message)
    {
        // The using block disposes the request when the coroutine leaves it, on success and on
        // error alike.
        using (UnityWebRequest request = new UnityWebRequest(apiUrl, "POST"))
        {
            // The position text is placed inside a JSON string value, so the body reads
            // {"message": "2, 2, 0"}.
            string jsonData = "{\"message\": \"" + message + "\"}";
            byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonData);

            request.uploadHandler = new UploadHandlerRaw(bodyRaw);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");

            // The coroutine pauses here until the request completes or fails, and only then reads
            // the result.
            yield return request.SendWebRequest();

            if (request.result == UnityWebRequest.Result.Success)
            {
                string jsonResponse = request.downloadHandler.text;
                Debug.Log("Réponse de l'API: " + jsonResponse);

                // JsonUtility fills fields by name, so the reply needs a top-level "vector" key.
                // Indices 0-2 go to group 1, 3-5 to group 2 and 6-8 to group 3.
                VectorResponse vectorData = JsonUtility.FromJson<VectorResponse>(jsonResponse);
                if (vectorData.vector.Length == 9)
                {
                    rotater.ApplyNewRotations(vectorData.vector[0], vectorData.vector[1], vectorData.vector[2], vectorData.vector[3], vectorData.vector[4],
                                              vectorData.vector[5], vectorData.vector[6], vectorData.vector[7], vectorData.vector[8]);
                }
                else
                {
                    Debug.LogError("Le vecteur reçu ne contient pas 9 valeurs.");
                }
            }
            else
            {
                Debug.LogError("Erreur: " + request.error);
            }
        }
    }

    /// <summary>
    /// JsonUtility can only fill a class marked Serializable.
    /// </summary>
    [System.Serializable]
    private class VectorResponse
    {
        public float[] vector;
    }
}
