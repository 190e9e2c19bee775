// Stand-in for the promo-code licence server (not a Unity type): WWW sends it the requests for its hosts, those that
// MainMenuScript.VerifyPromotionalCode (Codigo/VerificaValidade) and PopupPromotialCodeScript.VerifyCode (Codigo/UtilizarCodigo)
// make. It ALWAYS REFUSES: every answer is a PromotionalCodeResult with Resultado false. Nothing here grants a licence.
using System;

namespace UnityEngine
{
	static class PromoCodeServer
	{
		static readonly string[] Hosts = { "api.promo-codes.example", "api.promo-service.example" };

		internal static bool Handles(Uri uri) { return Array.IndexOf(Hosts, uri.Host.ToLowerInvariant()) >= 0; }

		internal static string Answer(Uri uri) { return "{\"Resultado\":false,\"Data\":null,\"Erros\":[\"Código inválido.\"]}"; }
	}
}
