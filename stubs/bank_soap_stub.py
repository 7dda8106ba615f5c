#!/usr/bin/env python3
"""
Stand-in for the bank's SOAP web service (the real one is not reachable here); it is not the
bank's code. It answers the requests that GarvaRix's PaymentService and MovementService proxies
send: ImportSinglePaymentOrders, ImportBatchPaymentOrder, GetAccountMovements and ChangePassword.

Every request must carry a Security/UsernameToken header whose Username and Password match
users.json in the data folder; otherwise it gets a SOAP fault. Movements come from
movements.json; orders, batches and password changes are appended to stored.log in the same
folder and printed to the console.

    python3 stubs/bank_soap_stub.py --port 8085 --data /tmp/bank_data
--port 0 picks a free port; the first line printed is "listening on 127.0.0.1:PORT".
"""
import argparse
import json
import os
import threading
import xml.etree.ElementTree as ET
from decimal import Decimal, InvalidOperation
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

NS = "http://www.mygemini.com/schemas/mygemini"
XSI_TYPE = "{http://www.w3.org/2001/XMLSchema-instance}type"
LOCK = threading.Lock()
DATA = "."


def local(tag):
    return tag.rsplit("}", 1)[-1]


def child(elem, name):
    if elem is None:
        return None
    return next((c for c in elem if local(c.tag) == name), None)


def text(elem, *path):
    for name in path:
        elem = child(elem, name)
    return (elem.text or "").strip() if elem is not None else ""


def load(name):
    with open(os.path.join(DATA, name), encoding="utf-8") as f:
        return json.load(f)


def store(record):
    line = json.dumps(record, ensure_ascii=False)
    with open(os.path.join(DATA, "stored.log"), "a", encoding="utf-8") as f:
        f.write(line + "\n")
    print("stored " + line, flush=True)


def order(elem, debit_account=""):
    kind = elem.get(XSI_TYPE, "PaymentOrderIo").split(":")[-1]
    o = {"kind": kind, "position": text(elem, "position"),
         "documentNumber": text(elem, "documentNumber"),
         "debitAccount": text(elem, "debitAccount", "accountNumber") or debit_account,
         "creditAccount": text(elem, "creditAccount", "accountNumber"),
         "amount": text(elem, "amount", "amount"), "currency": text(elem, "amount", "currency"),
         "description": text(elem, "description"), "beneficiaryName": text(elem, "beneficiaryName")}
    try:
        positive = Decimal(o["amount"]) > 0
    except InvalidOperation:
        positive = False
    if not o["debitAccount"] or not o["creditAccount"]:
        o["resultCode"] = "EMPTY_ACCOUNT"
    elif not positive:
        o["resultCode"] = "INVALID_AMOUNT"
    else:
        o["resultCode"] = "OK"
    return o


def import_single(body, user):
    results = []
    for elem in body:
        o = order(elem)
        store(dict(o, op="ImportSinglePaymentOrders", user=user))
        results.append("<result><position>%s</position><resultCode>%s</resultCode></result>"
                       % (escape(o["position"]), o["resultCode"]))
    return "".join(results)


def import_batch(body, user):
    request = child(body, "batchPaymentOrder")
    debit = text(request, "debitAccountIdentification", "accountNumber")
    orders = [order(e, debit) for e in request if local(e.tag) == "paymentOrder"]
    status = "ACCEPTED" if orders and all(o["resultCode"] == "OK" for o in orders) else "REJECTED"
    store({"op": "ImportBatchPaymentOrder", "user": user, "batchName": text(request, "batchName"),
           "debitAccount": debit,
           "status": status, "orders": orders})
    return "<result><status>%s</status></result>" % status


def movements(body, user):
    f = child(body, "accountMovementFilterIo")
    account, currency = text(f, "accountNumber"), text(f, "accountCurrencyCode")
    date_from, date_to = text(f, "periodFrom")[:10], text(f, "periodTo")[:10]
    size, index = int(text(f, "pager", "pageSize") or 0), int(text(f, "pager", "pageIndex") or 0)
    found = [m for m in load("movements.json")
             if m["account"] == account and m["currency"] == currency
             and (not date_from or m["valueDate"] >= date_from)
             and (not date_to or m["valueDate"] <= date_to)]
    page = found[index * size:(index + 1) * size] if size > 0 else found
    print("GetAccountMovements %s %s %s..%s page %d: %d of %d"
          % (account, currency, date_from, date_to, index, len(page), len(found)), flush=True)
    out = ["<result><totalCount>%d</totalCount></result>" % len(found)]
    for m in page:
        out.append("<accountMovement><valueDate>%sT00:00:00</valueDate>" % m["valueDate"])
        out.append("<documentNumber>%s</documentNumber>" % escape(m["documentNumber"]))
        out.append("<amount><amount>%s</amount><currency>%s</currency></amount>"
                   % (m["amount"], escape(m["currency"])))
        out.append("<debitCredit>%d</debitCredit>" % m["debitCredit"])
        for name in ("partnerName", "partnerTaxCode", "partnerBankCode", "partnerAccountNumber",
                     "description", "externalPaymentId"):
            out.append("<%s>%s</%s>" % (name, escape(m.get(name, "")), name))
        out.append("</accountMovement>")
    return "".join(out)


def change_password(body, user):
    new_password = text(body, "newPassword")
    if not new_password:
        raise ValueError("New password is empty")
    users = load("users.json")
    users[user] = new_password
    with open(os.path.join(DATA, "users.json"), "w", encoding="utf-8") as f:
        json.dump(users, f, ensure_ascii=False, indent=2)
    store({"op": "ChangePassword", "user": user})
    return ""


OPERATIONS = {"ImportSinglePaymentOrders": import_single, "ImportBatchPaymentOrder": import_batch,
              "GetAccountMovements": movements, "ChangePassword": change_password}


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def reply(self, status, inner):
        data = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap='
                '"http://schemas.xmlsoap.org/soap/envelope/"><soap:Body>%s</soap:Body>'
                '</soap:Envelope>' % inner).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def fault(self, message):
        self.reply(500, "<soap:Fault><faultcode>soap:Client</faultcode><faultstring>%s"
                        "</faultstring></soap:Fault>" % escape(message))

    def do_POST(self):
        envelope = ET.fromstring(self.rfile.read(int(self.headers.get("Content-Length", 0))))
        token = child(child(child(envelope, "Header"), "Security"), "UsernameToken")
        body = child(envelope, "Body")
        operation = child(body, local(body[0].tag)) if body is not None and len(body) else None
        name = local(operation.tag) if operation is not None else ""
        if name not in OPERATIONS:
            return self.fault("Unknown operation " + name)
        with LOCK:
            user, password = text(token, "Username"), text(token, "Password")
            if not user or load("users.json").get(user) != password:
                return self.fault("Authentication failed for user [%s]" % user)
            try:
                inner = OPERATIONS[name](operation, user)
            except (ValueError, TypeError, AttributeError) as ex:
                return self.fault(str(ex))
        self.reply(200, '<%sResponse xmlns="%s">%s</%sResponse>' % (name, NS, inner, name))


def main():
    global DATA
    parser = argparse.ArgumentParser(description="Stand-in for the bank's SOAP service")
    parser.add_argument("--port", type=int, default=8085)
    parser.add_argument("--data", default=os.path.join(os.path.dirname(__file__), "bank_data"))
    args = parser.parse_args()
    DATA = args.data
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    print("listening on 127.0.0.1:%d" % server.server_port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
