/*
 * Holds the service's fixed configuration strings, one static readonly field s per nested class of
 * mr. The values are gateway endpoint URLs for chat-completion and embedding deployments, API
 * version strings, model or deployment names, key values, an application id and secret, tenant
 * names and account values. Several values are comma-joined lists of three URLs or three keys,
 * which a reader splits to get the entries in written order. Many classes repeat another class's
 * exact text as a separate literal, so editing one copy leaves its twins unchanged. Four classes
 * declare s with no initializer, so their s reads as null.
 */
using System.CodeDom.Compiler;

namespace SolvovanDocuShareService;

internal sealed partial class mr
{
	/// <summary>
	/// Each nested class wraps one static readonly string named s. The class's own type initializer
	/// sets it before first use, and it cannot be reassigned after that. Because s is a readonly
	/// field and not a const, it cannot appear where C# demands a constant expression, such as
	/// attribute arguments, switch case labels or default parameter values.
	/// </summary>
	internal sealed class ancx
	{
		internal static readonly string s = "gu5xdt";
	}

	/// <summary>
	/// Its text equals the deployment path segment in every akio and asay URL and in the aocl base
	/// URL. Those URLs hold their own copy of the segment, so changing this field does not rewrite
	/// any of them.
	/// </summary>
	internal sealed class avbv
	{
		internal static readonly string s = "gpt";
	}

	/// <summary>
	/// This longer model identifier occurs in none of the URL values declared here. Every chat URL
	/// names its deployment by a shorter segment, so an equality or containment check between a URL
	/// and this text finds no match.
	/// </summary>
	internal sealed class arnw
	{
		internal static readonly string s = "gpt-4o-2024-11-20";
	}

	/// <summary>
	/// Three base URLs joined by commas with no spaces. string.Split(',') therefore returns exactly
	/// three entries in written order, and none of them needs trimming. Each entry ends in a path
	/// segment without a trailing slash, so any appended route must begin with '/'. Unlike the akio
	/// and agba entries, these carry no query string, so no api-version parameter is part of them.
	/// </summary>
	internal sealed class aopw
	{
		internal static readonly string s = "https://ai-dev-gateway.example/dev-instance-1/openai/v1,https://ai-dev-gateway.example/dev-instance-2/openai/v1,https://ai-dev-gateway.example/dev-instance-3/openai/v1";
	}

	/// <summary>
	/// Three comma-separated key entries, the same count as the URLs in aopw. If a caller pairs the
	/// two lists by index after splitting, entry 0 here goes with entry 0 of aopw, and so on. arlk
	/// and aijh hold exactly this text, each as an independent literal.
	/// </summary>
	internal sealed class aizz
	{
		internal static readonly string s = "<api-key-1>,<api-key-2>,<api-key-3>";
	}

	/// <summary>
	/// A second three-entry list that shares no entry with aizz or albh. aczw and auuf carry the
	/// identical text, so an edit here leaves those two unchanged.
	/// </summary>
	internal sealed class avjg
	{
		internal static readonly string s = "<api-key-4>,<api-key-5>,<api-key-6>";
	}

	/// <summary>
	/// A third three-entry list with no entry in common with aizz or avjg. atfn, akeo and acta
	/// carry the identical text.
	/// </summary>
	internal sealed class albh
	{
		internal static readonly string s = "<api-key-7>,<api-key-8>,<api-key-9>";
	}

	/// <summary>
	/// An API version string whose text is shared by ajlm, aino and atve. The full URLs in akio,
	/// agba and adzx already embed this same version as literal query text, so changing this field
	/// alone leaves those URLs on the old value.
	/// </summary>
	internal sealed class angi
	{
		internal static readonly string s = "2024-08-01-preview";
	}

	/// <summary>
	/// Same text as attl. The secret declared next in aojq recurs as alcs, so the id and secret
	/// exist as two separate pairs, and an edit to one pair does not reach the other.
	/// </summary>
	internal sealed class ajyj
	{
		internal static readonly string s = "<app-id>";
	}

	internal sealed class aojq
	{
		internal static readonly string s = "<app-secret>";
	}

	/// <summary>
	/// A model name equal to the deployment segment in every agba and ahmk URL and in the aqav and
	/// aneq values. aejh and aseq hold the same text.
	/// </summary>
	internal sealed class asqo
	{
		internal static readonly string s = "text-embedding-3-large";
	}

	/// <summary>
	/// Three full embeddings URLs joined by commas, each ending in an api-version query parameter
	/// whose value equals angi. Because a query string is already present, any further parameter
	/// must be joined with '&amp;', not '?'. Appending another api-version would put that parameter
	/// in the URL twice. The deployment segment equals asqo.
	/// </summary>
	internal sealed class agba
	{
		internal static readonly string s = "https://nonprod-gateway.example/dev-instance-1/openai/deployments/text-embedding-3-large/embeddings?api-version=2024-08-01-preview,https://nonprod-gateway.example/dev-instance-2/openai/deployments/text-embedding-3-large/embeddings?api-version=2024-08-01-preview,https://nonprod-gateway.example/dev-instance-3/openai/deployments/text-embedding-3-large/embeddings?api-version=2024-08-01-preview";
	}

	/// <summary>
	/// Same text as aizz and aijh; splitting on commas gives three entries.
	/// </summary>
	internal sealed class arlk
	{
		internal static readonly string s = "<api-key-1>,<api-key-2>,<api-key-3>";
	}

	/// <summary>
	/// Same text as avjg and auuf.
	/// </summary>
	internal sealed class aczw
	{
		internal static readonly string s = "<api-key-4>,<api-key-5>,<api-key-6>";
	}

	/// <summary>
	/// Same text as albh, akeo and acta.
	/// </summary>
	internal sealed class atfn
	{
		internal static readonly string s = "<api-key-7>,<api-key-8>,<api-key-9>";
	}

	/// <summary>
	/// A third independent copy of the avjg list, next to aczw.
	/// </summary>
	internal sealed class auuf
	{
		internal static readonly string s = "<api-key-4>,<api-key-5>,<api-key-6>";
	}

	/// <summary>
	/// Another independent copy of the albh list.
	/// </summary>
	internal sealed class akeo
	{
		internal static readonly string s = "<api-key-7>,<api-key-8>,<api-key-9>";
	}

	/// <summary>
	/// A version string equal to ahjw and atxd. It also matches the api-version embedded in each
	/// aoab URL and in the ahmk, acuf, alfl and alkd URLs. Worked example: arvu, then
	/// '/embeddings?api-version=', then this value reproduces alkd character for character.
	/// </summary>
	internal sealed class amsw
	{
		internal static readonly string s = "2023-05-15";
	}

	/// <summary>
	/// Initialized to an empty string rather than left null. A null check sees a value here, while
	/// string.IsNullOrEmpty reports it as empty. string.Split(',') on it returns one empty entry,
	/// not an empty array.
	/// </summary>
	internal sealed class aidy
	{
		internal static readonly string s = "";
	}

	/// <summary>
	/// Three embeddings URLs for the deployment whose segment equals aslj, each carrying amsw's
	/// version in its query string. The entries are separated by commas with no spaces and keep
	/// their written order.
	/// </summary>
	internal sealed class aoab
	{
		internal static readonly string s = "https://nonprod-gateway.example/dev-instance-1/openai/deployments/text-embedding-3-small/embeddings?api-version=2023-05-15,https://nonprod-gateway.example/dev-instance-2/openai/deployments/text-embedding-3-small/embeddings?api-version=2023-05-15,https://nonprod-gateway.example/dev-instance-3/openai/deployments/text-embedding-3-small/embeddings?api-version=2023-05-15";
	}

	/// <summary>
	/// A third copy of the aizz list, alongside arlk.
	/// </summary>
	internal sealed class aijh
	{
		internal static readonly string s = "<api-key-1>,<api-key-2>,<api-key-3>";
	}

	/// <summary>
	/// A fourth copy of the albh list.
	/// </summary>
	internal sealed class acta
	{
		internal static readonly string s = "<api-key-7>,<api-key-8>,<api-key-9>";
	}

	/// <summary>
	/// Same version text as angi, aino and atve.
	/// </summary>
	internal sealed class ajlm
	{
		internal static readonly string s = "2024-08-01-preview";
	}

	/// <summary>
	/// Three chat-completions URLs joined by commas. Their deployment segment equals avbv and their
	/// query version equals angi. They share aopw's instance path segments in the same order but
	/// use a different host and route shape, so the two lists cannot be swapped for one another.
	/// </summary>
	internal sealed class akio
	{
		internal static readonly string s = "https://nonprod-gateway.example/dev-instance-1/openai/deployments/gpt/chat/completions?api-version=2024-08-01-preview,https://nonprod-gateway.example/dev-instance-2/openai/deployments/gpt/chat/completions?api-version=2024-08-01-preview,https://nonprod-gateway.example/dev-instance-3/openai/deployments/gpt/chat/completions?api-version=2024-08-01-preview";
	}

	/// <summary>
	/// Same text as ajyj.
	/// </summary>
	internal sealed class attl
	{
		internal static readonly string s = "<app-id>";
	}

	/// <summary>
	/// Same text as aojq.
	/// </summary>
	internal sealed class alcs
	{
		internal static readonly string s = "<app-secret>";
	}

	/// <summary>
	/// A single key with no commas, so splitting yields one entry. aicv and aiof hold the same
	/// text.
	/// </summary>
	internal sealed class anxr
	{
		internal static readonly string s = "<api-key-13>";
	}

	/// <summary>
	/// Same text as ajpc.
	/// </summary>
	internal sealed class asfj
	{
		internal static readonly string s = "<api-key-14>";
	}

	/// <summary>
	/// This text occurs in no other class here.
	/// </summary>
	internal sealed class aijm
	{
		internal static readonly string s = "<api-key-15>";
	}

	/// <summary>
	/// Same text as akgp, aslk, ahcm, afxa and ajfy, each an independent literal.
	/// </summary>
	internal sealed class avdb
	{
		internal static readonly string s = "<api-key-16>";
	}

	/// <summary>
	/// Same text as aixj.
	/// </summary>
	internal sealed class aocd
	{
		internal static readonly string s = "<api-key-17>";
	}

	/// <summary>
	/// A base deployment URL with no route and no query string; acys, atxh and atsy hold the same
	/// text. Worked example: appending '/chat/completions?api-version=' and then ajnm gives exactly
	/// the avbp string. The base-plus-version form and the full form therefore name the same
	/// endpoint.
	/// </summary>
	internal sealed class aocl
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt";
	}

	/// <summary>
	/// Version text shared with altp, asqs, akah and aujr. It equals the query version in every
	/// asay URL and in avbp and aukb.
	/// </summary>
	internal sealed class ajnm
	{
		internal static readonly string s = "2025-01-01-preview";
	}

	/// <summary>
	/// Three chat URLs joined by commas in the order written. Splitting on ',' and taking index 0
	/// yields exactly aukb's text, which also appears in asjd, afxn, ahkx, aezl, auyo, auyi and
	/// amvv. The deployment segment equals avbv and the query version equals ajnm.
	/// </summary>
	internal sealed class asay
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt/chat/completions?api-version=2025-01-01-preview,https://prod-gateway.example/prd-instance-2/deployments/gpt/chat/completions?api-version=2025-01-01-preview,https://prod-gateway.example/prd-instance-3/deployments/gpt/chat/completions?api-version=2025-01-01-preview";
	}

	/// <summary>
	/// Three comma-separated keys, matching asay's three URLs in count; adgm holds the same text.
	/// If both lists are split and paired by index, entry 2 here goes with entry 2 of asay.
	/// </summary>
	internal sealed class asei
	{
		internal static readonly string s = "<api-key-10>,<api-key-11>,<api-key-12>";
	}

	/// <summary>
	/// Same text as addh.
	/// </summary>
	internal sealed class akci
	{
		internal static readonly string s = "<api-key-18>";
	}

	/// <summary>
	/// Base URL of the embedding deployment named by asqo. afzn, ajtm, aesd, alnm, apux, arvj, ahri
	/// and aphe hold the same text. Worked example: this value, then '/embeddings?api-version=',
	/// then ahjw reproduces alfl exactly.
	/// </summary>
	internal sealed class aqav
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1/deployments/text-embedding-3-large";
	}

	/// <summary>
	/// Version text equal to ajnm, asqs, akah and aujr.
	/// </summary>
	internal sealed class altp
	{
		internal static readonly string s = "2025-01-01-preview";
	}

	/// <summary>
	/// Three embeddings URLs whose text is identical to aqxj. Index 0 after splitting equals aneq
	/// and atns. Each entry already carries amsw's version as query text.
	/// </summary>
	internal sealed class ahmk
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-large/embeddings?api-version=2023-05-15,https://prod-gateway.example/prd-instance-2/deployments/text-embedding-3-large/embeddings?api-version=2023-05-15,https://prod-gateway.example/prd-instance-3/deployments/text-embedding-3-large/embeddings?api-version=2023-05-15";
	}

	/// <summary>
	/// Same three-entry text as asei.
	/// </summary>
	internal sealed class adgm
	{
		internal static readonly string s = "<api-key-10>,<api-key-11>,<api-key-12>";
	}

	/// <summary>
	/// Same text as akci.
	/// </summary>
	internal sealed class addh
	{
		internal static readonly string s = "<api-key-18>";
	}

	/// <summary>
	/// Same model name as asqo and aseq.
	/// </summary>
	internal sealed class aejh
	{
		internal static readonly string s = "text-embedding-3-large";
	}

	/// <summary>
	/// Same version text as amsw and atxd.
	/// </summary>
	internal sealed class ahjw
	{
		internal static readonly string s = "2023-05-15";
	}

	/// <summary>
	/// Same text as apxl, aggy, akgx and aplr.
	/// </summary>
	internal sealed class afay
	{
		internal static readonly string s = "<api-key-19>";
	}

	/// <summary>
	/// A base URL whose deployment segment matches adzx. arlf, ahqx, aews, attd and auzd hold the
	/// same text. Worked example: appending '/chat/completions?api-version=' and aino yields atlm,
	/// which is also index 0 of adzx.
	/// </summary>
	internal sealed class aidn
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt-4o";
	}

	/// <summary>
	/// Same version text as angi; it matches the query version in adzx, atlm and agua.
	/// </summary>
	internal sealed class aino
	{
		internal static readonly string s = "2024-08-01-preview";
	}

	/// <summary>
	/// Base URL for the deployment named by aslj. armu, adoj, andw, apjc, arot and asbv hold the
	/// same text. Appending '/embeddings?api-version=' and amsw yields alkd.
	/// </summary>
	internal sealed class arvu
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-small";
	}

	/// <summary>
	/// Three chat URLs joined by commas, each carrying aino's version. Index 0 equals atlm and
	/// aljy.
	/// </summary>
	internal sealed class adzx
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt-4o/chat/completions?api-version=2024-08-01-preview,https://prod-gateway.example/prd-instance-2/deployments/gpt-4o/chat/completions?api-version=2024-08-01-preview,https://prod-gateway.example/prd-instance-3/deployments/gpt-4o/chat/completions?api-version=2024-08-01-preview";
	}

	internal sealed class apxl
	{
		internal static readonly string s = "<api-key-19>";
	}

	/// <summary>
	/// Same model name as asqo and aejh.
	/// </summary>
	internal sealed class aseq
	{
		internal static readonly string s = "text-embedding-3-large";
	}

	/// <summary>
	/// Same version text as amsw and ahjw.
	/// </summary>
	internal sealed class atxd
	{
		internal static readonly string s = "2023-05-15";
	}

	/// <summary>
	/// Same text as ahmk; the two are independent literals, so editing one does not change the
	/// other.
	/// </summary>
	internal sealed class aqxj
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-large/embeddings?api-version=2023-05-15,https://prod-gateway.example/prd-instance-2/deployments/text-embedding-3-large/embeddings?api-version=2023-05-15,https://prod-gateway.example/prd-instance-3/deployments/text-embedding-3-large/embeddings?api-version=2023-05-15";
	}

	internal sealed class aggy
	{
		internal static readonly string s = "<api-key-19>";
	}

	/// <summary>
	/// A model name equal to the deployment segment in the aoab, acuf, arvu and alkd values.
	/// </summary>
	internal sealed class aslj
	{
		internal static readonly string s = "text-embedding-3-small";
	}

	/// <summary>
	/// Same text as afkc.
	/// </summary>
	internal sealed class avcu
	{
		internal static readonly string s = "<api-key-20>";
	}

	/// <summary>
	/// A single chat URL, so splitting on commas returns one entry. Its path and query equal asay's
	/// first entry, but its host differs.
	/// </summary>
	internal sealed class ajnn
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1/deployments/gpt/chat/completions?api-version=2025-01-01-preview";
	}

	/// <summary>
	/// A single URL whose path and query equal atlm's, but whose host differs.
	/// </summary>
	internal sealed class atjn
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1/deployments/gpt-4o/chat/completions?api-version=2024-08-01-preview";
	}

	/// <summary>
	/// Three embeddings URLs for aslj's deployment, each with amsw's version. Index 0 equals agcm,
	/// akqt, aqby and askq.
	/// </summary>
	internal sealed class acuf
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-small/embeddings?api-version=2023-05-15,https://prod-gateway.example/prd-instance-2/deployments/text-embedding-3-small/embeddings?api-version=2023-05-15,https://prod-gateway.example/prd-instance-3/deployments/text-embedding-3-small/embeddings?api-version=2023-05-15";
	}

	/// <summary>
	/// Same text as atns and as index 0 of ahmk and aqxj. atjq followed by
	/// '/embeddings?api-version=' and ahjw reproduces it.
	/// </summary>
	internal sealed class aneq
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-large/embeddings?api-version=2023-05-15";
	}

	/// <summary>
	/// Same text as afxf.
	/// </summary>
	internal sealed class aiar
	{
		internal static readonly string s = "<api-key-21>";
	}

	/// <summary>
	/// Another independent copy of aocl's base URL.
	/// </summary>
	internal sealed class acys
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt";
	}

	/// <summary>
	/// A single chat URL equal to index 0 of asay. ailw plus '/chat/completions?api-version=' plus
	/// ajnm reproduces it.
	/// </summary>
	internal sealed class aukb
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt/chat/completions?api-version=2025-01-01-preview";
	}

	/// <summary>
	/// Same text as avdb.
	/// </summary>
	internal sealed class akgp
	{
		internal static readonly string s = "<api-key-16>";
	}

	/// <summary>
	/// Same text as arvu.
	/// </summary>
	internal sealed class armu
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-small";
	}

	/// <summary>
	/// Same text as asfj.
	/// </summary>
	internal sealed class ajpc
	{
		internal static readonly string s = "<api-key-14>";
	}

	/// <summary>
	/// Same text as aqav.
	/// </summary>
	internal sealed class afzn
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-large";
	}

	/// <summary>
	/// Same version text as ajnm.
	/// </summary>
	internal sealed class asqs
	{
		internal static readonly string s = "2025-01-01-preview";
	}

	/// <summary>
	/// Same text as aneq.
	/// </summary>
	internal sealed class atns
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-large/embeddings?api-version=2023-05-15";
	}

	/// <summary>
	/// Same text as anxr.
	/// </summary>
	internal sealed class aicv
	{
		internal static readonly string s = "<api-key-13>";
	}

	/// <summary>
	/// A base URL on the same host and instance path as asay's first entry; aego, aqmc and arjn
	/// hold the same text. Adding the chat route and ajnm turns it into aukb.
	/// </summary>
	internal sealed class ailw
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt";
	}

	internal sealed class akgx
	{
		internal static readonly string s = "<api-key-19>";
	}

	internal sealed class afkc
	{
		internal static readonly string s = "<api-key-20>";
	}

	/// <summary>
	/// A base URL with adzx's deployment segment on aocl's host and instance path. aijz, auuv,
	/// avqv, alrh and agxn hold the same text. Appending '/chat/completions?api-version=' and aino
	/// yields agua.
	/// </summary>
	internal sealed class atgn
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt-4o";
	}

	internal sealed class akah
	{
		internal static readonly string s = "2025-01-01-preview";
	}

	internal sealed class aijz
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt-4o";
	}

	/// <summary>
	/// A single chat URL equal to aocl plus the chat route and ajnm. adzz, areh and aeis hold the
	/// same text.
	/// </summary>
	internal sealed class avbp
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt/chat/completions?api-version=2025-01-01-preview";
	}

	/// <summary>
	/// Same text as aoct, asnb and aosj. It equals atgn plus the chat route and aino.
	/// </summary>
	internal sealed class agua
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt-4o/chat/completions?api-version=2024-08-01-preview";
	}

	/// <summary>
	/// Equal to index 0 of acuf. aukk, then '/embeddings?api-version=', then amsw reproduces it.
	/// </summary>
	internal sealed class agcm
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-small/embeddings?api-version=2023-05-15";
	}

	internal sealed class arlf
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt-4o";
	}

	/// <summary>
	/// This text occurs in no other class here.
	/// </summary>
	internal sealed class anqs
	{
		internal static readonly string s = "<api-key-22>";
	}

	internal sealed class ajtm
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-large";
	}

	/// <summary>
	/// Same version text as ajnm.
	/// </summary>
	internal sealed class aujr
	{
		internal static readonly string s = "2025-01-01-preview";
	}

	/// <summary>
	/// A single embeddings URL whose route has a path segment absent from aneq, and whose query
	/// version equals angi. ajss, aual and amkd hold the same text. auul plus
	/// '/embeddings?api-version=' plus angi reproduces it.
	/// </summary>
	internal sealed class amym
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/openai/deployments/text-embedding-3-large/embeddings?api-version=2024-08-01-preview";
	}

	/// <summary>
	/// Same text as akkz and ajoc.
	/// </summary>
	internal sealed class asdq
	{
		internal static readonly string s = "<api-key-23>";
	}

	internal sealed class atlm
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt-4o/chat/completions?api-version=2024-08-01-preview";
	}

	/// <summary>
	/// Base URL for asqo's deployment on asay's instance path. adrr, ajvu and audx hold the same
	/// text.
	/// </summary>
	internal sealed class atjq
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-large";
	}

	internal sealed class adoj
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-small";
	}

	internal sealed class aoct
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt-4o/chat/completions?api-version=2024-08-01-preview";
	}

	/// <summary>
	/// Same text as aqbp, aiee, ajsk and adzj.
	/// </summary>
	internal sealed class alfl
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-large/embeddings?api-version=2023-05-15";
	}

	internal sealed class aego
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt";
	}

	/// <summary>
	/// Same text as annt and akrn.
	/// </summary>
	internal sealed class alkd
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-small/embeddings?api-version=2023-05-15";
	}

	internal sealed class auuv
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt-4o";
	}

	internal sealed class aqmc
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt";
	}

	internal sealed class asjd
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt/chat/completions?api-version=2025-01-01-preview";
	}

	internal sealed class aslk
	{
		internal static readonly string s = "<api-key-16>";
	}

	internal sealed class andw
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-small";
	}

	internal sealed class akkz
	{
		internal static readonly string s = "<api-key-23>";
	}

	internal sealed class aesd
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-large";
	}

	/// <summary>
	/// Declared without an initializer. The field is readonly and this class has no static
	/// constructor, so s stays null for the life of the process. Calling a string instance method
	/// on it throws NullReferenceException, and string.IsNullOrEmpty returns true.
	/// </summary>
	internal sealed class aibp
	{
		internal static readonly string s;
	}

	/// <summary>
	/// Same version text as angi.
	/// </summary>
	internal sealed class atve
	{
		internal static readonly string s = "2024-08-01-preview";
	}

	internal sealed class ajss
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/openai/deployments/text-embedding-3-large/embeddings?api-version=2024-08-01-preview";
	}

	internal sealed class aixj
	{
		internal static readonly string s = "<api-key-17>";
	}

	internal sealed class afxf
	{
		internal static readonly string s = "<api-key-21>";
	}

	internal sealed class apjc
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-small";
	}

	internal sealed class aual
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/openai/deployments/text-embedding-3-large/embeddings?api-version=2024-08-01-preview";
	}

	internal sealed class aqbp
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-large/embeddings?api-version=2023-05-15";
	}

	internal sealed class adrr
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-large";
	}

	internal sealed class adzz
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt/chat/completions?api-version=2025-01-01-preview";
	}

	internal sealed class ahqx
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt-4o";
	}

	internal sealed class afxn
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt/chat/completions?api-version=2025-01-01-preview";
	}

	internal sealed class aiof
	{
		internal static readonly string s = "<api-key-13>";
	}

	/// <summary>
	/// Base URL for aslj's deployment on asay's instance path; aohd, arlg and acun hold the same
	/// text.
	/// </summary>
	internal sealed class aukk
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-small";
	}

	internal sealed class aljy
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt-4o/chat/completions?api-version=2024-08-01-preview";
	}

	internal sealed class aiee
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-large/embeddings?api-version=2023-05-15";
	}

	internal sealed class ajsk
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-large/embeddings?api-version=2023-05-15";
	}

	/// <summary>
	/// Base URL sharing amym's extra route segment. apla, apzw, akwf and amkb hold the same text.
	/// </summary>
	internal sealed class auul
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/openai/deployments/text-embedding-3-large";
	}

	/// <summary>
	/// Same text as aord and afhs.
	/// </summary>
	internal sealed class arzi
	{
		internal static readonly string s = "<api-key-24>";
	}

	internal sealed class arot
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-small";
	}

	internal sealed class aplr
	{
		internal static readonly string s = "<api-key-19>";
	}

	internal sealed class asnb
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt-4o/chat/completions?api-version=2024-08-01-preview";
	}

	internal sealed class ahkx
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt/chat/completions?api-version=2025-01-01-preview";
	}

	internal sealed class ajoc
	{
		internal static readonly string s = "<api-key-23>";
	}

	internal sealed class adzj
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-large/embeddings?api-version=2023-05-15";
	}

	internal sealed class areh
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt/chat/completions?api-version=2025-01-01-preview";
	}

	internal sealed class apla
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/openai/deployments/text-embedding-3-large";
	}

	internal sealed class aosj
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt-4o/chat/completions?api-version=2024-08-01-preview";
	}

	/// <summary>
	/// Same text as aikg and agih.
	/// </summary>
	internal sealed class akjq
	{
		internal static readonly string s = "<api-key-25>";
	}

	internal sealed class aezl
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt/chat/completions?api-version=2025-01-01-preview";
	}

	/// <summary>
	/// Same text as avmt and alqe.
	/// </summary>
	internal sealed class apiu
	{
		internal static readonly string s = "<api-key-26>";
	}

	internal sealed class akqt
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-small/embeddings?api-version=2023-05-15";
	}

	internal sealed class auyo
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt/chat/completions?api-version=2025-01-01-preview";
	}

	internal sealed class avqv
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt-4o";
	}

	internal sealed class ajvu
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-large";
	}

	internal sealed class apzw
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/openai/deployments/text-embedding-3-large";
	}

	internal sealed class alnm
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-large";
	}

	internal sealed class aews
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt-4o";
	}

	internal sealed class atxh
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt";
	}

	internal sealed class aohd
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-small";
	}

	internal sealed class alrh
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt-4o";
	}

	internal sealed class aord
	{
		internal static readonly string s = "<api-key-24>";
	}

	internal sealed class atsy
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt";
	}

	internal sealed class aqby
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-small/embeddings?api-version=2023-05-15";
	}

	internal sealed class annt
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-small/embeddings?api-version=2023-05-15";
	}

	internal sealed class aeis
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt/chat/completions?api-version=2025-01-01-preview";
	}

	/// <summary>
	/// This text occurs in no other class here.
	/// </summary>
	internal sealed class aror
	{
		internal static readonly string s = "<api-key-27>";
	}

	internal sealed class akwf
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/openai/deployments/text-embedding-3-large";
	}

	/// <summary>
	/// This text occurs in no other class here.
	/// </summary>
	internal sealed class ansu
	{
		internal static readonly string s = "<api-key-28>";
	}

	internal sealed class amkb
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/openai/deployments/text-embedding-3-large";
	}

	internal sealed class askq
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-small/embeddings?api-version=2023-05-15";
	}

	internal sealed class arlg
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-small";
	}

	internal sealed class apux
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-large";
	}

	internal sealed class aikg
	{
		internal static readonly string s = "<api-key-25>";
	}

	internal sealed class avmt
	{
		internal static readonly string s = "<api-key-26>";
	}

	internal sealed class attd
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt-4o";
	}

	internal sealed class audx
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-large";
	}

	internal sealed class arvj
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-large";
	}

	internal sealed class agih
	{
		internal static readonly string s = "<api-key-25>";
	}

	internal sealed class alqe
	{
		internal static readonly string s = "<api-key-26>";
	}

	internal sealed class asbv
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-small";
	}

	internal sealed class amkd
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/openai/deployments/text-embedding-3-large/embeddings?api-version=2024-08-01-preview";
	}

	/// <summary>
	/// Same text as aqau, ahvx and aoni.
	/// </summary>
	internal sealed class aizu
	{
		internal static readonly string s = "<api-key-29>";
	}

	internal sealed class ahri
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-large";
	}

	internal sealed class agxn
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/gpt-4o";
	}

	internal sealed class auzd
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt-4o";
	}

	internal sealed class auyi
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt/chat/completions?api-version=2025-01-01-preview";
	}

	internal sealed class afhs
	{
		internal static readonly string s = "<api-key-24>";
	}

	internal sealed class ahcm
	{
		internal static readonly string s = "<api-key-16>";
	}

	internal sealed class akrn
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-small/embeddings?api-version=2023-05-15";
	}

	internal sealed class amvv
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt/chat/completions?api-version=2025-01-01-preview";
	}

	internal sealed class acun
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/text-embedding-3-small";
	}

	internal sealed class arjn
	{
		internal static readonly string s = "https://prod-gateway.example/prd-instance-1/deployments/gpt";
	}

	/// <summary>
	/// Same text as ajrc.
	/// </summary>
	internal sealed class ahdl
	{
		internal static readonly string s = "<api-key-30>";
	}

	/// <summary>
	/// This text occurs in no other class here.
	/// </summary>
	internal sealed class ajmt
	{
		internal static readonly string s = "<api-key-31>";
	}

	internal sealed class aqau
	{
		internal static readonly string s = "<api-key-29>";
	}

	internal sealed class aphe
	{
		internal static readonly string s = "https://gateway.example/prd-instance-1b/deployments/text-embedding-3-large";
	}

	internal sealed class afxa
	{
		internal static readonly string s = "<api-key-16>";
	}

	internal sealed class ajrc
	{
		internal static readonly string s = "<api-key-30>";
	}

	internal sealed class ahvx
	{
		internal static readonly string s = "<api-key-29>";
	}

	/// <summary>
	/// This text occurs in no other class here.
	/// </summary>
	internal sealed class ajkb
	{
		internal static readonly string s = "<api-key-32>";
	}

	internal sealed class ajfy
	{
		internal static readonly string s = "<api-key-16>";
	}

	/// <summary>
	/// Key text repeated by many later classes, such as asda, akxz, ahct and ajtl, each as a
	/// separate literal.
	/// </summary>
	internal sealed class akhf
	{
		internal static readonly string s = "<api-key-33>";
	}

	/// <summary>
	/// Tenant name text repeated in aorq, ajqi, akgi, agjx, aswm, afko, aqgc, auvz, apxp and amyw.
	/// Renaming the tenant means editing every copy, or the values stop being equal.
	/// </summary>
	internal sealed class agvx
	{
		internal static readonly string s = "<tenant-name>";
	}

	/// <summary>
	/// Key text repeated by many later classes, such as afqe, agnw and asmr.
	/// </summary>
	internal sealed class arcz
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class afld
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class avnq
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class asli
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class anxk
	{
		internal static readonly string s = "<api-key-37>";
	}

	internal sealed class ajso
	{
		internal static readonly string s = "<api-key-35>";
	}

	/// <summary>
	/// Key text that recurs in many classes below, starting with agvp and aqat. Because every copy
	/// is its own literal, a search for one class name finds only one of them.
	/// </summary>
	internal sealed class aqwu
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class agvp
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class aqat
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class ahxl
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class aorq
	{
		internal static readonly string s = "<tenant-name>";
	}

	internal sealed class adjh
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class aeuw
	{
		internal static readonly string s = "<api-key-41>";
	}

	internal sealed class ajqi
	{
		internal static readonly string s = "<tenant-name>";
	}

	/// <summary>
	/// Account text repeated in atuj, arqd, afnh, ashx, artf, aphp, aryr, alsp, apeh, anbq, agdr,
	/// apnw, apoc, apcy and aiuk.
	/// </summary>
	internal sealed class atkm
	{
		internal static readonly string s = "<app-account>";
	}

	internal sealed class apxi
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class amgm
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class akla
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class avfy
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class aopl
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class asda
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class arla
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class auqv
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class aeuk
	{
		internal static readonly string s = "<api-key-37>";
	}

	internal sealed class asul
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class aisi
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class aqlz
	{
		internal static readonly string s = "<api-key-39>";
	}

	/// <summary>
	/// A tenant name distinct from agvx's text; aule holds the same text.
	/// </summary>
	internal sealed class amwz
	{
		internal static readonly string s = "<test-tenant-name>";
	}

	internal sealed class afqe
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class ataz
	{
		internal static readonly string s = "<api-key-37>";
	}

	internal sealed class ainl
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class akxz
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class agnw
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class afsj
	{
		internal static readonly string s = "<api-key-37>";
	}

	internal sealed class affn
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class atpr
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class asmr
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class akgi
	{
		internal static readonly string s = "<tenant-name>";
	}

	internal sealed class atuj
	{
		internal static readonly string s = "<app-account>";
	}

	internal sealed class agjx
	{
		internal static readonly string s = "<tenant-name>";
	}

	internal sealed class atwg
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class alft
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class askj
	{
		internal static readonly string s = "<api-key-41>";
	}

	internal sealed class aupi
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class aucg
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class avlo
	{
		internal static readonly string s = "<api-key-41>";
	}

	internal sealed class aiwf
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class ahct
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class arzq
	{
		internal static readonly string s = "<api-key-41>";
	}

	internal sealed class afic
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class arqd
	{
		internal static readonly string s = "<app-account>";
	}

	/// <summary>
	/// This text occurs in no other class here.
	/// </summary>
	internal sealed class aqmq
	{
		internal static readonly string s = "<api-key-43>";
	}

	internal sealed class aren
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class ahpj
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class aqdg
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class ajqr
	{
		internal static readonly string s = "<api-key-41>";
	}

	internal sealed class alzi
	{
		internal static readonly string s = "<api-key-37>";
	}

	/// <summary>
	/// Same text as amwz, not as agvx.
	/// </summary>
	internal sealed class aule
	{
		internal static readonly string s = "<test-tenant-name>";
	}

	internal sealed class aeje
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class asck
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class aehz
	{
		internal static readonly string s = "<api-key-37>";
	}

	internal sealed class afbg
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class ajkf
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class afnh
	{
		internal static readonly string s = "<app-account>";
	}

	internal sealed class adqm
	{
		internal static readonly string s = "<api-key-42>";
	}

	/// <summary>
	/// Same text as aksk, arbh, ajzy, atke and aqxz.
	/// </summary>
	internal sealed class aief
	{
		internal static readonly string s = "<api-key-44>";
	}

	internal sealed class aisw
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class asbk
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class aoyg
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class acym
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class afgh
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class aekv
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class aklc
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class arln
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class amoc
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class aodo
	{
		internal static readonly string s = "<api-key-41>";
	}

	internal sealed class ashx
	{
		internal static readonly string s = "<app-account>";
	}

	internal sealed class ajtl
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class aguc
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class alcw
	{
		internal static readonly string s = "<api-key-37>";
	}

	internal sealed class ahhd
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class ajtd
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class adlp
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class atel
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class aglk
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class alfb
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class aswm
	{
		internal static readonly string s = "<tenant-name>";
	}

	internal sealed class arzo
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class aoef
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class asqx
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class avhy
	{
		internal static readonly string s = "<api-key-37>";
	}

	internal sealed class apae
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class amdp
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class aodn
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class adpy
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class aeta
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class auoh
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class airb
	{
		internal static readonly string s = "<api-key-42>";
	}

	/// <summary>
	/// Same text as ajio, avhh, ajak, ajrq, aqcq, aijq and ajns.
	/// </summary>
	internal sealed class afip
	{
		internal static readonly string s = "<api-key-45>";
	}

	internal sealed class avhe
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class avkj
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class atrl
	{
		internal static readonly string s = "<api-key-41>";
	}

	internal sealed class auvq
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class aumy
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class anrj
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class akjb
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class aono
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class ansl
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class asqe
	{
		internal static readonly string s = "<api-key-41>";
	}

	internal sealed class amzs
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class ajio
	{
		internal static readonly string s = "<api-key-45>";
	}

	internal sealed class adnr
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class agym
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class aiqj
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class apsq
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class ambj
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class agdi
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class acvn
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class anev
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class ahch
	{
		internal static readonly string s = "<api-key-41>";
	}

	internal sealed class arcw
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class ashb
	{
		internal static readonly string s = "<api-key-37>";
	}

	internal sealed class akid
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class artf
	{
		internal static readonly string s = "<app-account>";
	}

	internal sealed class alon
	{
		internal static readonly string s = "<api-key-37>";
	}

	internal sealed class ajiu
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class aruo
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class ajhh
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class ajiv
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class ainq
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class asyn
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class alte
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class akjp
	{
		internal static readonly string s = "<api-key-37>";
	}

	internal sealed class aezt
	{
		internal static readonly string s = "<api-key-41>";
	}

	internal sealed class afko
	{
		internal static readonly string s = "<tenant-name>";
	}

	internal sealed class aphp
	{
		internal static readonly string s = "<app-account>";
	}

	internal sealed class apcm
	{
		internal static readonly string s = "<api-key-36>";
	}

	/// <summary>
	/// Holds the same text as apcm just above; each name resolves to its own field, so the two can
	/// change independently.
	/// </summary>
	internal sealed class apax
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class aovm
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class aryr
	{
		internal static readonly string s = "<app-account>";
	}

	internal sealed class aiiw
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class atgp
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class aigk
	{
		internal static readonly string s = "<api-key-37>";
	}

	internal sealed class agyv
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class agnq
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class ahqj
	{
		internal static readonly string s = "<api-key-41>";
	}

	internal sealed class alsp
	{
		internal static readonly string s = "<app-account>";
	}

	internal sealed class amfv
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class ambu
	{
		internal static readonly string s = "<api-key-41>";
	}

	internal sealed class allo
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class afpy
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class atre
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class asia
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class acxs
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class apuu
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class ahfr
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class anud
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class ajwf
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class avpl
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class avpw
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class aixg
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class auct
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class aslu
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class apbm
	{
		internal static readonly string s = "<api-key-37>";
	}

	internal sealed class anpk
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class anpd
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class apox
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class agrl
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class aoni
	{
		internal static readonly string s = "<api-key-29>";
	}

	internal sealed class anaw
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class asoj
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class apeh
	{
		internal static readonly string s = "<app-account>";
	}

	internal sealed class aiog
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class agtw
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class aedp
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class aspj
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class appf
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class auvh
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class aqua
	{
		internal static readonly string s = "<api-key-41>";
	}

	internal sealed class aqgc
	{
		internal static readonly string s = "<tenant-name>";
	}

	/// <summary>
	/// Same tenant text as aqgc just above and as agvx.
	/// </summary>
	internal sealed class auvz
	{
		internal static readonly string s = "<tenant-name>";
	}

	internal sealed class ajwp
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class aoys
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class apiz
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class auqg
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class ahnu
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class aksk
	{
		internal static readonly string s = "<api-key-44>";
	}

	internal sealed class afdg
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class alim
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class aled
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class aqya
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class arbh
	{
		internal static readonly string s = "<api-key-44>";
	}

	internal sealed class afys
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class afil
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class amtc
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class ajuw
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class ajvj
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class aorm
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class aiwl
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class alxy
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class atqt
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class afyr
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class apsl
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class aqpn
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class amru
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class aoyo
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class akbw
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class aovq
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class aerr
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class asru
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class agsk
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class anbq
	{
		internal static readonly string s = "<app-account>";
	}

	internal sealed class alfc
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class aifh
	{
		internal static readonly string s = "<api-key-37>";
	}

	internal sealed class afhj
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class asde
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class agmg
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class aeir
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class anag
	{
		internal static readonly string s = "<api-key-41>";
	}

	internal sealed class ajzy
	{
		internal static readonly string s = "<api-key-44>";
	}

	internal sealed class apuk
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class auhi
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class anmq
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class aqlr
	{
		internal static readonly string s = "<api-key-37>";
	}

	internal sealed class aeci
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class avhh
	{
		internal static readonly string s = "<api-key-45>";
	}

	internal sealed class ajak
	{
		internal static readonly string s = "<api-key-45>";
	}

	internal sealed class aveg
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class anxm
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class ajrq
	{
		internal static readonly string s = "<api-key-45>";
	}

	internal sealed class aiei
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class alsi
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class akpn
	{
		internal static readonly string s = "<api-key-37>";
	}

	internal sealed class apxp
	{
		internal static readonly string s = "<tenant-name>";
	}

	internal sealed class agdr
	{
		internal static readonly string s = "<app-account>";
	}

	internal sealed class anzv
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class ajus
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class asvu
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class aidi
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class apnw
	{
		internal static readonly string s = "<app-account>";
	}

	/// <summary>
	/// Same account text as apnw just above and as atkm.
	/// </summary>
	internal sealed class apoc
	{
		internal static readonly string s = "<app-account>";
	}

	internal sealed class ahtx
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class augk
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class ansy
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class auda
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class aokf
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class ajlr
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class aosx
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class aodx
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class ajxs
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class adxp
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class arzy
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class acuh
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class auer
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class adzq
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class apcy
	{
		internal static readonly string s = "<app-account>";
	}

	internal sealed class amkj
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class atke
	{
		internal static readonly string s = "<api-key-44>";
	}

	internal sealed class atgt
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class aogj
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class ajxv
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class agfb
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class ahay
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class argc
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class afib
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class akac
	{
		internal static readonly string s = "<api-key-37>";
	}

	/// <summary>
	/// This text occurs in no other class here.
	/// </summary>
	internal sealed class aicu
	{
		internal static readonly string s = "<api-key-46>";
	}

	internal sealed class aljw
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class aovz
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class aeig
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class adne
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class ahwl
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class amyw
	{
		internal static readonly string s = "<tenant-name>";
	}

	internal sealed class afze
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class acxg
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class atqk
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class ajff
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class aeqs
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class avrs
	{
		internal static readonly string s = "<api-key-37>";
	}

	internal sealed class ahdn
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class aqcq
	{
		internal static readonly string s = "<api-key-45>";
	}

	internal sealed class aeoo
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class ahry
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class ahia
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class aimy
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class ajqy
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class aohi
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class ampl
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class ajmw
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class aqkm
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class arrv
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class asud
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class aheo
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class anof
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class anjs
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class aunn
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class aiuk
	{
		internal static readonly string s = "<app-account>";
	}

	internal sealed class aoks
	{
		internal static readonly string s = "<api-key-40>";
	}

	internal sealed class aokt
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class amjp
	{
		internal static readonly string s = "<api-key-39>";
	}

	internal sealed class amuo
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class aekg
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class apkg
	{
		internal static readonly string s = "<api-key-37>";
	}

	/// <summary>
	/// This text occurs in no other class here.
	/// </summary>
	internal sealed class ahii
	{
		internal static readonly string s = "<api-key-47>";
	}

	internal sealed class ahhg
	{
		internal static readonly string s = "<api-key-36>";
	}

	/// <summary>
	/// This text occurs in no other class here.
	/// </summary>
	internal sealed class adja
	{
		internal static readonly string s = "<api-key-48>";
	}

	internal sealed class afuo
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class aund
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class aggn
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class apzk
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class aixu
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class ajkd
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class altt
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class auxk
	{
		internal static readonly string s = "<api-key-34>";
	}

	internal sealed class agnv
	{
		internal static readonly string s = "<api-key-33>";
	}

	internal sealed class aqxz
	{
		internal static readonly string s = "<api-key-44>";
	}

	internal sealed class akpv
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class aijq
	{
		internal static readonly string s = "<api-key-45>";
	}

	internal sealed class ausx
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class aupr
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class akeh
	{
		internal static readonly string s = "<api-key-38>";
	}

	internal sealed class anry
	{
		internal static readonly string s = "<api-key-35>";
	}

	internal sealed class aepr
	{
		internal static readonly string s = "<api-key-36>";
	}

	internal sealed class atga
	{
		internal static readonly string s = "<api-key-42>";
	}

	internal sealed class ajns
	{
		internal static readonly string s = "<api-key-45>";
	}

	internal sealed class amfm
	{
		internal static readonly string s = "<api-key-36>";
	}

	/// <summary>
	/// Like aibp, it has no initializer and no static constructor, so s is null whenever it is
	/// read.
	/// </summary>
	internal sealed class adxh
	{
		internal static readonly string s;
	}

	/// <summary>
	/// Also left without an initializer, so s is null. Concatenating it with + yields the other
	/// operand unchanged, because C# treats a null string operand as empty.
	/// </summary>
	internal sealed class aofu
	{
		internal static readonly string s;
	}

	/// <summary>
	/// Has no initializer either, so s is null. string.Split cannot be called on it without a
	/// NullReferenceException.
	/// </summary>
	internal sealed class asur
	{
		internal static readonly string s;
	}
}
