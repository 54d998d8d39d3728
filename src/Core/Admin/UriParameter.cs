/*
 * One query parameter; ToString gives name=value, such as name=abc, without escaping.
 */
namespace Core.Admin {
    using System;

    public class UriParameter {
        public string Name { get; set; }

        public string Value { get; set; }

        public override string ToString() {
            return String.Format("{0}={1}", Name, Value);
        }
    }
}
