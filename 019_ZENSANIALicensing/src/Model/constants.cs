/*
 * Shared default issuer and accepted audience name.
 */
namespace ZENSANIA.Licensing.Model;

public static class Constants
{
  public const string ZENSANIA = "ZENSANIA";
}
