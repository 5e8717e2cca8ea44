/*
 * Pairs an MQTT topic key with a value that is published as JSON.
 */
namespace SystrayComponent.Models {
    public struct Command {
        public string key;
        public object value;
    }
}
