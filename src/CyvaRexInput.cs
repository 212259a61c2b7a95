/*
 * Plain property bag with settable key, salt, signature, sentence, timestamp, from, to and
 * industry values; it has no behaviour of its own.
 */
using System;

namespace CyvaRex
{
    public class CyvaRexInput
    {
        public String appKey { get; set; }
        public String salt { get; set; }
        public String signature { get; set; }
        public String sentence { get; set; }
        public long timestamp { get; set; }
        public String from { get; set; }
        public String to { get; set; }
        public int industry { get; set; }
    }
}
