// Stand-in for the local prediction and language service that Pipeline and SendMessageAndGetVector
// call at http://127.0.0.1:5000. The real one runs a trained model and a language model; this one
// works its answers out from the message, pointing the arm's three segment groups at a position.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

public static class Service
{
    public const string Address = "http://127.0.0.1:5000/";

    public static void Main()
    {
        Start();
        Console.WriteLine("Listening on " + Address);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Starts listening; requests are answered one at a time in the background.</summary>
    public static void Start()
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(Address);
        listener.Start();
        Task.Run(() =>
        {
            while (true) Answer(listener.GetContext());
        });
    }

    /// <summary>Reads {"message": "..."}; a body that can't be read gets a 400 answer.</summary>
    static void Answer(HttpListenerContext context)
    {
        string answer;
        try
        {
            string message = JsonDocument.Parse(new StreamReader(context.Request.InputStream).ReadToEnd()).RootElement.GetProperty("message").GetString();
            answer = context.Request.Url.AbsolutePath switch
            {
                "/get_vector" => "{\"vector\": [" + Join(Angles(Numbers(message))) + "]}",
                "/get_methods" => Methods(message),
                _ => null,
            };
            context.Response.StatusCode = answer == null ? 404 : 200;
        }
        catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException || e is FormatException)
        {
            answer = e.Message;
            context.Response.StatusCode = 400;
        }
        context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(answer ?? "not found"));
        context.Response.Close();
    }

    /// <summary>"x, y, z" as three numbers.</summary>
    static double[] Numbers(string text)
    {
        double[] numbers = text.Split(',').Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
        return numbers.Length == 3 ? numbers : throw new FormatException("Expected three numbers: " + text);
    }

    /// <summary>
    /// A, B, C for each of the three groups, so that each group tilts a third of the way from straight
    /// up toward the offset: the inverse of Rotater2's mapping X = A - B/2 - C/2, Z = 0.866 (B - C),
    /// raised so that none is negative, then kept within 0 to 15.
    /// </summary>
    static double[] Angles(double[] offset)
    {
        double x = offset[0], y = offset[1], z = offset[2];
        double h = Math.Sqrt(x * x + z * z);
        double tilt = Math.Atan2(h, y) * 180.0 / Math.PI / 3.0;
        double eulerX = h == 0 ? 0 : tilt * z / h, eulerZ = h == 0 ? 0 : -tilt * x / h;
        double[] abc = { 2.0 / 3.0 * eulerX, 2.0 / 3.0 * (-0.5 * eulerX + 0.866 * eulerZ), 2.0 / 3.0 * (-0.5 * eulerX - 0.866 * eulerZ) };
        double least = abc.Min();
        abc = abc.Select(value => Math.Clamp(value - least, 0.0, 15.0)).ToArray();
        return abc.Concat(abc).Concat(abc).ToArray();
    }

    static string Join(double[] values) => string.Join(",", values.Select(v => v.ToString("0.###", CultureInfo.InvariantCulture)));

    /// <summary>
    /// "user prompt : TEXT; positions information : ('NAME', (x, y, z)), ...": where TEXT names one of
    /// the objects, open the claw, move to that object and close the claw; else nothing.
    /// </summary>
    static string Methods(string message)
    {
        int split = message.LastIndexOf("; positions information : ");
        if (!message.StartsWith("user prompt : ") || split < 0) throw new FormatException("Expected a user prompt and positions information.");
        string prompt = message.Substring(14, split - 14);
        foreach (Match position in Regex.Matches(message.Substring(split), @"\('([^']+)', \(([^()]+)\)\)"))
            if (prompt.Contains(position.Groups[1].Value, StringComparison.OrdinalIgnoreCase))
                return "ActionClaw(false);MoveRobot(" + Join(Angles(Numbers(position.Groups[2].Value))) + ");ActionClaw(true)";
        return "";
    }
}
