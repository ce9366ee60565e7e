"""Stand-in, reached through http_proxy, for two servers the program calls:
- Baidu's OCR service (https://aip.baidubce.com): answered over CONNECT with TLS under a
  certificate that run.sh makes; general_basic reads the text for real with tesseract.
- the SMS gateway (http://utf8.sms.webchinese.cn/): checks the request as the gateway does and
  appends each message with its number to the phone file (it stands in for the phone).
Usage: proxy.py PORT CERT_FOLDER PHONE_FILE
"""
import base64, json, os, random, re, ssl, subprocess, sys, tempfile, threading, urllib.parse, urllib.request
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

PORT, CERTS, PHONE_FILE = int(sys.argv[1]), sys.argv[2], sys.argv[3]
TLS = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
TLS.load_cert_chain(os.path.join(CERTS, "server.pem"), os.path.join(CERTS, "server.key"))
tokens = set()
phone_lock = threading.Lock()


def read_text(image):
    with tempfile.NamedTemporaryFile(suffix=".img") as f:
        f.write(image)
        f.flush()
        out = subprocess.run(["tesseract", f.name, "-", "-l", "chi_sim+eng"], capture_output=True, text=True).stdout
    return [line.strip() for line in out.splitlines() if line.strip()]


def sms(query):
    """The gateway's reply: the number of messages sent, or its error code."""
    mobiles = query.get("smsMob", "")
    if not query.get("Uid"):
        return -1
    if not query.get("key"):
        return -2
    if not mobiles:
        return -41
    if not query.get("smsText"):
        return -42
    numbers = mobiles.split(",")
    if not all(re.fullmatch(r"1\d{10}", n) for n in numbers):
        return -4
    with phone_lock, open(PHONE_FILE, "a", encoding="utf-8") as phone:
        for n in numbers:
            phone.write(n + "\t" + query["smsText"] + "\n")
    return len(numbers)


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def reply(self, status, body, content_type="application/json; charset=utf-8"):
        data = (body if isinstance(body, str) else json.dumps(body, ensure_ascii=False)).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_CONNECT(self):
        if not self.path.startswith("aip.baidubce.com:"):
            return self.reply(502, "no route", "text/plain")
        self.send_response(200, "Connection established")
        self.end_headers()
        Handler(TLS.wrap_socket(self.connection, server_side=True), self.client_address, self.server)
        self.close_connection = True

    def params(self):
        url = urllib.parse.urlsplit(self.path)
        query = dict(urllib.parse.parse_qsl(url.query, keep_blank_values=True))
        length = int(self.headers.get("Content-Length") or 0)
        if length:
            query.update(urllib.parse.parse_qsl(self.rfile.read(length).decode("utf-8"), keep_blank_values=True))
        return url, query

    def do_GET(self):
        url, query = self.params()
        if url.hostname == "utf8.sms.webchinese.cn":
            return self.reply(200, str(sms(query)), "text/html")
        if url.path == "/oauth/2.0/token":
            if not query.get("client_id") or not query.get("client_secret"):
                return self.reply(401, {"error": "invalid_client", "error_description": "unknown client id"})
            token = "24.%032x" % random.getrandbits(128)
            tokens.add(token)
            return self.reply(200, {"access_token": token, "expires_in": 2592000, "refresh_token": "25." + token[3:],
                                    "scope": "public brain_all_scope brain_ocr_general_basic", "session_key": "", "session_secret": ""})
        if url.path == "/rest/2.0/ocr/v1/general_basic":
            if query.get("access_token") not in tokens:
                return self.reply(200, {"error_code": 110, "error_msg": "Access token invalid or no longer valid"})
            if query.get("image"):
                image = base64.b64decode(query["image"])
            elif query.get("url"):
                image = urllib.request.build_opener(urllib.request.ProxyHandler({})).open(query["url"], timeout=30).read()
            else:
                return self.reply(200, {"error_code": 216101, "error_msg": "param image not exist"})
            lines = read_text(image)
            return self.reply(200, {"log_id": random.getrandbits(60), "words_result_num": len(lines),
                                    "words_result": [{"words": line} for line in lines]})
        self.reply(404, "not found", "text/plain")

    do_POST = do_GET


ThreadingHTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
