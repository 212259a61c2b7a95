/*
 * Builds one translation request, signs it, posts it as JSON and waits for the answer. The salt
 * and timestamp are made fresh for each call. The same timestamp string feeds both the signature
 * and the body's numeric field. The service address is read from the environment on every call, so
 * a caller can repoint it between calls.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace CyvaRex
{
    /// <summary>
    /// Posts one signed request to the service at the address in CYVAREX_API_URL. The answer is a
    /// list of rows [source, translation]; a refused request throws with the service's message.
    /// </summary>
    public class CyvaRexClient
    {
        /// <summary>
        /// Shared by all instances and all calls.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();
        private Common com = new Common();

        public List<List<string>> get_TUlist(string appKey, string appSecret, string text, string sourcecode, string targetcode, string industry)
        {
            string salt = Common.createSalt(16);
            string timestamp = Common.generateTimestamp();

            CyvaRexInput input = new CyvaRexInput();
            input.appKey = appKey;
            input.salt = salt;
            input.timestamp = long.Parse(timestamp);
            input.signature = this.com.buidSign(appKey, appSecret, text, salt, timestamp);
            input.sentence = text;
            input.from = sourcecode;
            input.to = targetcode;
            input.industry = this.com.getDictIntValue(Common.Industry_Dict, industry);

            StringContent content = new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json");
            HttpResponseMessage response = httpClient.PostAsync(Environment.GetEnvironmentVariable("CYVAREX_API_URL"), content).Result;
            string body = response.Content.ReadAsStringAsync().Result;
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(body);
            }
            return JsonConvert.DeserializeObject<List<List<string>>>(body);
        }
    }
}
