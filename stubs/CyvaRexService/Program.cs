// Stands in for the online CyvaRex translation service, which can't be had here: it checks a
// request's signature as the plug-in makes it and translates word by word from glossary.txt.
// Start: dotnet CyvaRexService.dll --urls http://127.0.0.1:PORT appKey=appSecret [...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace CyvaRexService
{
    public record TranslateRequest(string appKey, string salt, string signature, string sentence, long timestamp, string from, string to, int industry);

    public class Program
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>
        /// Each argument "appKey=appSecret" is an account the service accepts.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            Dictionary<string, string> accounts = args.Where(a => !a.StartsWith("-") && a.Contains('='))
                .ToDictionary(a => a.Substring(0, a.IndexOf('=')), a => a.Substring(a.IndexOf('=') + 1));
            // Rows of: from code, to code, word, translation.
            List<string[]> glossary = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "glossary.txt"))
                .Select(l => l.Split('\t')).Where(c => c.Length == 4).ToList();

            WebApplication app = WebApplication.CreateBuilder(args).Build();
            app.MapPost("/translate", (TranslateRequest request) =>
            {
                if (request.appKey == null || !accounts.ContainsKey(request.appKey))
                {
                    return Results.Text("Unknown appKey", statusCode: 401);
                }
                string expected = Hex(SHA256.HashData(Encoding.UTF8.GetBytes(request.appKey + Hex(MD5.HashData(Encoding.UTF8.GetBytes(request.sentence ?? ""))) + request.salt + request.timestamp + accounts[request.appKey])));
                if (expected != request.signature)
                {
                    return Results.Text("Signature does not match", statusCode: 401);
                }
                // Tags and other markup in <...> stay as they are, and so do unknown words.
                string translation = Regex.Replace(request.sentence ?? "", @"<[^>]*>|\w+", m =>
                {
                    string[] row = glossary.FirstOrDefault(c => c[0] == request.from && c[1] == request.to && String.Equals(c[2], m.Value, StringComparison.OrdinalIgnoreCase));
                    return row == null ? m.Value : row[3];
                });
                return Results.Json(new[] { new[] { request.sentence, translation } });
            });
            return app;
        }

        private static string Hex(byte[] bytes)
        {
            return Convert.ToHexString(bytes).ToLowerInvariant();
        }
    }
}
