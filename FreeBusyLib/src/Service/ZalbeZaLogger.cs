/*
 * Declares a logger type that is built from a directory and an info string.
 */
namespace FreeBusyLib.Service {
    public class ZalbeZaLogger {
        public ZalbeZaLogger(string dir, string info) {
        }
    }
}
