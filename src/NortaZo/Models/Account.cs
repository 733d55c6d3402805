/*
 * One saved vehicle entry: the owner's Steam ID and the vehicle snapshot stored for them.
 */
using Steamworks;

namespace NortaZo.Models
{
    public class Account
    {
        public CSteamID Id { get; set; }
        public VehicleModel Vehicle { get; set; }
    }
}
