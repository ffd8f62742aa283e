-- Schema of the URL checks: the addresses to check, one row per check, and the procedure
-- that ViewResult lists. Safe to load again over an existing database.

CREATE TABLE IF NOT EXISTS url (
  url_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  url TEXT NOT NULL,
  exist BOOLEAN NOT NULL DEFAULT 1
);

CREATE TABLE IF NOT EXISTS testurl (
  test_id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  url_id INT NOT NULL,
  datetime DATETIME NOT NULL,
  `time` INT NOT NULL,
  httpstatus DECIMAL(3,0) NOT NULL,
  webstatus DECIMAL(2,0) NOT NULL,
  modified DATETIME NULL,
  ip TEXT NOT NULL,
  redirected BOOLEAN NOT NULL,
  respuri TEXT NOT NULL
);

-- The names of System.Net.HttpStatusCode and System.Net.WebExceptionStatus, as SimpTest
-- prints them.
CREATE TABLE IF NOT EXISTS httpstatusname (code INT NOT NULL PRIMARY KEY, name VARCHAR(64) NOT NULL);
REPLACE INTO httpstatusname (code, name) VALUES
  (100, 'Continue'), (101, 'SwitchingProtocols'), (102, 'Processing'), (103, 'EarlyHints'),
  (200, 'OK'), (201, 'Created'), (202, 'Accepted'), (203, 'NonAuthoritativeInformation'),
  (204, 'NoContent'), (205, 'ResetContent'), (206, 'PartialContent'), (207, 'MultiStatus'),
  (208, 'AlreadyReported'), (226, 'IMUsed'), (300, 'Ambiguous'), (301, 'Moved'),
  (302, 'Redirect'), (303, 'RedirectMethod'), (304, 'NotModified'), (305, 'UseProxy'),
  (306, 'Unused'), (307, 'TemporaryRedirect'), (308, 'PermanentRedirect'), (400, 'BadRequest'),
  (401, 'Unauthorized'), (402, 'PaymentRequired'), (403, 'Forbidden'), (404, 'NotFound'),
  (405, 'MethodNotAllowed'), (406, 'NotAcceptable'), (407, 'ProxyAuthenticationRequired'),
  (408, 'RequestTimeout'), (409, 'Conflict'), (410, 'Gone'), (411, 'LengthRequired'),
  (412, 'PreconditionFailed'), (413, 'RequestEntityTooLarge'), (414, 'RequestUriTooLong'),
  (415, 'UnsupportedMediaType'), (416, 'RequestedRangeNotSatisfiable'),
  (417, 'ExpectationFailed'), (421, 'MisdirectedRequest'), (422, 'UnprocessableEntity'),
  (423, 'Locked'), (424, 'FailedDependency'), (426, 'UpgradeRequired'),
  (428, 'PreconditionRequired'), (429, 'TooManyRequests'), (431, 'RequestHeaderFieldsTooLarge'),
  (451, 'UnavailableForLegalReasons'), (500, 'InternalServerError'), (501, 'NotImplemented'),
  (502, 'BadGateway'), (503, 'ServiceUnavailable'), (504, 'GatewayTimeout'),
  (505, 'HttpVersionNotSupported'), (506, 'VariantAlsoNegotiates'), (507, 'InsufficientStorage'),
  (508, 'LoopDetected'), (510, 'NotExtended'), (511, 'NetworkAuthenticationRequired');

CREATE TABLE IF NOT EXISTS webstatusname (code INT NOT NULL PRIMARY KEY, name VARCHAR(64) NOT NULL);
REPLACE INTO webstatusname (code, name) VALUES
  (0, 'Success'), (1, 'NameResolutionFailure'), (2, 'ConnectFailure'), (3, 'ReceiveFailure'),
  (4, 'SendFailure'), (5, 'PipelineFailure'), (6, 'RequestCanceled'), (7, 'ProtocolError'),
  (8, 'ConnectionClosed'), (9, 'TrustFailure'), (10, 'SecureChannelFailure'),
  (11, 'ServerProtocolViolation'), (12, 'KeepAliveFailure'), (13, 'Pending'), (14, 'Timeout'),
  (15, 'ProxyNameResolutionFailure'), (16, 'UnknownError'), (17, 'MessageLengthLimitExceeded'),
  (18, 'CacheEntryNotFound'), (19, 'RequestProhibitedByCachePolicy'),
  (20, 'RequestProhibitedByProxy');

DROP PROCEDURE IF EXISTS gettestresult;
CREATE PROCEDURE gettestresult()
  SELECT t.test_id, t.url_id, u.url AS uri, t.datetime, t.`time`, t.webstatus, w.name AS webexept,
    t.httpstatus, h.name AS httpstname, t.modified, t.redirected, t.respuri AS respurl, t.ip AS ips
  FROM testurl t
    LEFT JOIN url u ON u.url_id = t.url_id
    LEFT JOIN webstatusname w ON w.code = t.webstatus
    LEFT JOIN httpstatusname h ON h.code = t.httpstatus
  ORDER BY t.test_id;
