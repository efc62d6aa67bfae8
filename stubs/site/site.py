#!/usr/bin/env python3
"""Stand-in for the document-sharing site, not the real one: a small HTTP server on 127.0.0.1
that the program uses as its proxy (http_proxy), serving the documents of a folder.
Each document is a file <doc id>.txt: a first line "type|title|flags", then one line per page.
A SWF document's page is "FWS" and the line; a TXT document's page is the line. The flag
"listonly" makes the first DATA_URL chunk answer empty, so the getrequest page list is used.
Anything else the folder doesn't hold answers 404.
Usage: site.py PORT DOCS_FOLDER"""
import json, os, re, sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlsplit, parse_qs

TEXT_URL = 'http://wkretype.bdimg.com/retype/text/%s?pn=%d'
SWF_URL = 'http://wkretype.bdimg.com/retype/swf/%s?pn=%d'


def load(doc_id):
    path = os.path.join(sys.argv[2], doc_id + '.txt')
    if not os.path.isfile(path):
        return None
    with open(path, encoding='utf-8') as f:
        lines = f.read().splitlines()
    kind, title, flags = lines[0].split('|')
    pages = [('' if kind == 'txt' else 'FWS') + line for line in lines[1:]]
    return kind, title, flags, pages, lines[1:]


def doc_page(doc_id, doc):
    kind, title, _, _, texts = doc
    urls = ','.join('{\\x22pageIndex\\x22:%d,\\x22pageLoadUrl\\x22:\\x22%s\\x22}' % (
        i, (TEXT_URL % (doc_id, i)).replace('/', '\\\\\\/')) for i in range(1, len(texts) + 1))
    html = ("<html><head><title>%s</title></head><body><script>\n"
            "WkInfo.DocInfo = {'docType': '%s'};\n"
            "WkInfo.htmlUrls = '{\\x22json\\x22:[%s]}';\n"
            "</script></body></html>\n" % (title, kind, urls))
    return html.encode('gb2312')


def answer(url):
    q = {k: v[0] for k, v in parse_qs(url.query).items()}
    m = re.match(r'/(view|play|retype/swf|retype/text)/(\w+)', url.path)
    doc_id = m.group(2) if m else q.get('doc_id', '')
    doc = load(doc_id) if doc_id else None
    if doc is None:
        return None
    kind, _, flags, pages, texts = doc
    pn = int(re.match(r'\d*', q.get('pn', '1')).group() or 1)
    rn = int(q.get('rn', len(pages)))
    chunk = pages[pn - 1:pn - 1 + rn]
    if url.path.startswith('/view/'):
        return doc_page(doc_id, doc)
    if url.path.startswith('/play/'):
        if not chunk or (pn == 1 and 'listonly' in flags):
            return b''
        head = json.dumps({'totalPage': str(len(pages)), 'fromPage': str(pn), 'toPage': str(pn + len(chunk) - 1)})
        return (head + ''.join(p + '\n' if kind == 'txt' else p for p in chunk)).encode('utf-8')
    if url.path == '/browse/getrequest' and chunk:
        return json.dumps([{'pageIndex': pn + i, 'pageLoadUrl': SWF_URL % (doc_id, pn + i)}
                           for i in range(len(chunk))]).encode('utf-8')
    if url.path.startswith('/retype/swf/') and chunk:
        return chunk[0].encode('utf-8')
    if url.path.startswith('/retype/text/') and pn <= len(texts):
        return ('{"c":"%s"}' % ''.join('\\u%04x' % ord(c) for c in texts[pn - 1])).encode('ascii')
    return None


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        body = answer(urlsplit(self.path))
        self.send_response(404 if body is None else 200)
        self.send_header('Content-Length', str(len(body or b'')))
        self.end_headers()
        self.wfile.write(body or b'')


server = HTTPServer(('127.0.0.1', int(sys.argv[1])), Handler)
print('ready', flush=True)
server.serve_forever()
