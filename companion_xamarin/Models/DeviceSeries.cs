/*
 * Enum of device series: SocketScan700, DuraScan700, Series800 and Legacy, numbered 0 to 3 in
 * order.
 */
namespace companion_xamarin.Models
{
    public enum DeviceSeries { SocketScan700, DuraScan700, Series800, Legacy}
}
