// Stand-in for the service bus (ESB) in front of the T24 core banking system: answers exactly what
// the eight clients in src/Clients/Esb send, from the data file contracts.json, and keeps what
// payments and liquidations change while it runs. It listens where --urls says.
using System.Globalization;
using System.Text.Json.Nodes;

EsbApp.Create(args).Run();

public static class EsbApp
{
    public static WebApplication Create(string[] args)
    {
        var app = WebApplication.Create(args);
        var contracts = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "contracts.json")))!
            .AsArray().Select(x => x!.AsObject()).ToDictionary(x => (string)x["Loan"]!["ContractNumber"]!);
        var sequence = 0;

        IResult Json(JsonNode node, int status = 200)
            => Results.Content(node.ToJsonString(), "application/json", statusCode: status);

        IResult Result(JsonNode node) => Json(new JsonObject { ["Result"] = node.DeepClone() });

        IResult Error(string code, string message)
            => Json(new JsonObject { ["Result"] = new JsonObject { ["returnCode"] = code, ["returnMes"] = message } }, 400);

        // One lock serves every answer, so a payment never interleaves with a query.
        IResult Answer(string? contractNumber, Func<JsonObject, IResult> answer)
        {
            lock (contracts)
                return contractNumber != null && contracts.TryGetValue(contractNumber, out var contract)
                    ? answer(contract)
                    : Error("ERR_CONTRACT_NOT_FOUND", $"Không tìm thấy hợp đồng {contractNumber}");
        }

        IResult Pay(JsonObject contract, JsonNode request)
        {
            if (!double.TryParse((string?)request["PaymentAmount"], NumberStyles.Float, CultureInfo.InvariantCulture, out var amount))
                return Error("ERR_INVALID_AMOUNT", "Số tiền thanh toán không hợp lệ");

            var debt = contract["DebtCollection"]!;
            var balance = double.Parse((string)debt["AcctBalance4200"]!, CultureInfo.InvariantCulture) + amount;
            debt["AcctBalance4200"] = balance.ToString(CultureInfo.InvariantCulture);
            var refId = $"FT{DateTime.Now:yyMMddHHmmss}{++sequence:D3}";
            contract["Histories"]!.AsArray().Add(new JsonObject
            {
                ["refNo"] = refId,
                ["ContractNumber"] = contract["Loan"]!["ContractNumber"]!.DeepClone(),
                ["CustomerName"] = debt["Fullname"]!.DeepClone(),
                ["TransactionDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["PaymentAmount"] = request["PaymentAmount"]!.DeepClone(),
                ["PaymentChannel"] = request["PaymentChannelCode"]?.DeepClone()
            });
            return Json(new JsonObject { ["DebtPaymentResult"] = new JsonObject { ["dorleTorRefId"] = refId } });
        }

        IResult Liquidate(JsonObject contract)
        {
            var loan = contract["Loan"]!;
            if ((string?)loan["Status"] == "LIQUIDATED")
                return Error("ERR_CONTRACT_LIQUIDATED", "Hợp đồng đã được tất toán");
            loan["Status"] = "LIQUIDATED";
            return Result(new JsonObject { ["ErrorStatus"] = "SUCCESS", ["ErrorDesc"] = "" });
        }

        app.MapGet("api/v2.0/t24/debt_collection/{contract}", (string contract)
            => Answer(contract, x => Json(x["DebtCollection"]!)));
        app.MapGet("api/v1.0/t24/debt_collection/{contract}", (string contract)
            => Answer(contract, x => Json(x["DebtCollection"]!)));
        app.MapGet("api/v1.0/t24/payment_schedule/{contract}", (string contract)
            => Answer(contract, x => Json(x["PaymentSchedule"]!)));
        // Every loan of the customer who holds the contract.
        app.MapGet("api/v1.0/mcportal/loan/loanList", (string? contractNumber)
            => Answer(contractNumber, x => Result(new JsonArray(contracts.Values
                .Where(y => (string?)y["Loan"]!["identityNumber"] == (string?)x["Loan"]!["identityNumber"])
                .Select(y => y["Loan"]!.DeepClone()).ToArray()))));
        app.MapGet("api/v1.0/customer/historyPaymentT24/{contract}", (string contract)
            => Answer(contract, x => Result(x["Histories"]!)));
        app.MapPost("api/v1.0/t24/getEarlyRepaymentInfo", (JsonObject body)
            => Answer((string?)body["ContractNumber"], x => Result(x["EarlyRepayment"]!)));
        app.MapPost("api/v3.0/debt_collection/debt_payment", (JsonObject body)
            => Answer((string?)body["DebtPaymentRequest"]?["ContractNumber"], x => Pay(x, body["DebtPaymentRequest"]!)));
        app.MapPost("api/v1.0/t24/setEarlyRepaymentSchedule", (JsonObject body)
            => Answer((string?)body["ContractNumber"], Liquidate));
        return app;
    }
}
