#!/usr/bin/env python3
"""
Stand-in for the bank's REST web interface that JalriZo.Helper.Service talks to (the real one is
not reachable here); it is not the bank's code. It shares the data folder of bank_soap_stub.py:
  POST Login/Token  JSON LoginModel -> ResponseModel<TokenModel>; a token only for a user and
                    password found in users.json
  POST Transfer     XML PMTTRNRQ (header "token" required) -> ResponseModel; the payment is
                    appended to stored.log
  POST Statement    XML StatementRequestModel (header "token" required) -> PMTTRN with the
                    movements.json rows of that account between StartDate and EndDate

    python3 stubs/rest_stub.py --port 8086 --data /tmp/bank_data
--port 0 picks a free port; the first line printed is "listening on 127.0.0.1:PORT".
"""
import argparse
import datetime
import json
import os
import uuid
import xml.etree.ElementTree as ET
from decimal import Decimal, InvalidOperation
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

import bank_soap_stub as common
from bank_soap_stub import child, load, store, text

TOKENS = set()


def login(body):
    request = json.loads(body)
    if not request.get("UserName") or load("users.json").get(request["UserName"]) != request.get("Password"):
        return {"Message": "Wrong user name or password", "Status": "Error", "Data": None}
    token = uuid.uuid4().hex
    TOKENS.add(token)
    expires = (datetime.datetime.now() + datetime.timedelta(hours=1)).isoformat(timespec="seconds")
    return {"Message": "", "Status": "Success", "Data": {
        "AuthToken": token, "AccessToken": token, "AuthTokenExpirationDate": expires,
        "AccessTokenExpirationDate": expires, "OTPMethod": "SMS"}}


def transfer(root):
    payment = child(root, "PMTRQ")
    record = {name: text(payment, name) for name in
              ("PMTTYPE", "DOC_NUM", "SENDER_ACC", "RECEIVER_ACC", "RECEIVER_ACC_NAME", "AMOUNT", "CCY", "DESCRIP")}
    try:
        positive = Decimal(record["AMOUNT"]) > 0
    except InvalidOperation:
        positive = False
    if not positive or not record["SENDER_ACC"] or not record["RECEIVER_ACC"]:
        status, message = "Error", "Transfer %s refused: amount or account missing" % text(root, "TRNUID")
    else:
        status, message = "Success", "Transfer %s accepted" % text(root, "TRNUID")
        store(dict(record, op="Transfer", TRNUID=text(root, "TRNUID")))
    return "<ResponseModel><Message>%s</Message><Status>%s</Status></ResponseModel>" % (escape(message), status)


def statement(root):
    account = text(root, "AccountNumber")
    start, end = text(root, "StartDate")[:10], text(root, "EndDate")[:10]
    rows = [m for m in load("movements.json") if m["account"] == account and start <= m["valueDate"] <= end]
    debit = sum(Decimal(m["amount"]) for m in rows if m["debitCredit"] != 1)
    credit = sum(Decimal(m["amount"]) for m in rows if m["debitCredit"] == 1)
    out = ["<PMTTRN><TRNUID>%s</TRNUID><PMT><ACCOUNT_INFO_0><ACCOUNT>%s</ACCOUNT>" % (uuid.uuid4().hex, escape(account)),
           "<START_DATE>%s</START_DATE><END_DATE>%s</END_DATE>" % (start, end),
           "<TURN_DEBIT>%s</TURN_DEBIT><TURN_CREDIT>%s</TURN_CREDIT></ACCOUNT_INFO_0>" % (debit, credit)]
    for m in rows:
        side = ("SENDER", "RECEIVER") if m["debitCredit"] == 1 else ("RECEIVER", "SENDER")
        out.append("<PMTINFO><DOC_DATE>%sT00:00:00</DOC_DATE><CCY>%s</CCY><AMOUNT>%s</AMOUNT>"
                   "<DESCRIP>%s</DESCRIP><DOC_NUM>%s</DOC_NUM><DOC_DATE_IN_DOC>%sT00:00:00</DOC_DATE_IN_DOC>"
                   "<%s_ACC>%s</%s_ACC><%s_ACC_NAME>%s</%s_ACC_NAME><%s_ACC>%s</%s_ACC></PMTINFO>"
                   % (m["valueDate"], m["currency"], m["amount"], escape(m["description"]), escape(m["documentNumber"]),
                      m["valueDate"], side[0], escape(m["partnerAccountNumber"]), side[0], side[0],
                      escape(m["partnerName"]), side[0], side[1], escape(account), side[1]))
    out.append("</PMT></PMTTRN>")
    return "".join(out)


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def reply(self, status, data, content_type):
        data = data.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", content_type + "; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        path = self.path.strip("/")
        if path == "Login/Token":
            return self.reply(200, json.dumps(login(body)), "application/json")
        if path not in ("Transfer", "Statement"):
            return self.reply(404, "", "text/plain")
        if self.headers.get("token") not in TOKENS:
            return self.reply(401, "", "text/plain")
        with common.LOCK:
            answer = (transfer if path == "Transfer" else statement)(ET.fromstring(body))
        self.reply(200, answer, "text/xml")


def main():
    parser = argparse.ArgumentParser(description="Stand-in for the bank's REST interface")
    parser.add_argument("--port", type=int, default=8086)
    parser.add_argument("--data", default=os.path.join(os.path.dirname(os.path.abspath(__file__)), "bank_data"))
    args = parser.parse_args()
    common.DATA = args.data
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    print("listening on 127.0.0.1:%d" % server.server_port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
