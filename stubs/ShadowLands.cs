/*
 * Stand-in for the ShadowLands library: the scripts import its namespace and use nothing from it.
 */
namespace ShadowLands
{
}
