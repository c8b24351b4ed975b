// Client behaviour of AstoriaDSExtender: downloads an Astoria feed a page at a time through AstoriaHandler.ashx.
Type.registerNamespace('AstoriaExtenders');

AstoriaExtenders.AstoriaDSBehavior = function(element) {
    AstoriaExtenders.AstoriaDSBehavior.initializeBase(this, [element]);
};

AstoriaExtenders.AstoriaDSBehavior.prototype = {
    _dbURI: '',
    _dataFormat: 'json',
    _pageSize: 5,
    _currentPageIndex: 0,
    _query: '',
    _expandRecord: '',
    _errorPanelId: '',

    initialize: function() {
        AstoriaExtenders.AstoriaDSBehavior.callBaseMethod(this, 'initialize');
        if (this._query) {
            this.runQuery();
        }
    },

    /// <summary>Downloads the page currentPageIndex of dbURI + query.</summary>
    runQuery: function() {
        var request = new Sys.Net.WebRequest();
        var headers = request.get_headers();
        request.set_url('AstoriaHandler.ashx?query=' + encodeURIComponent(this._dbURI + this._query));
        headers['Format'] = this._dataFormat;
        if (this._expandRecord) {
            headers['ExpandRecord'] = this._expandRecord;
        }
        headers['PagingQuery'] = '&$skip=' + this._currentPageIndex * this._pageSize + '&$top=' + this._pageSize;
        request.add_completed(Function.createDelegate(this, this._onCompleted));
        this._raise('dataDownloadBegins', Sys.EventArgs.Empty);
        request.invoke();
    },

    _onCompleted: function(executor) {
        var panel = this._errorPanelId ? $get(this._errorPanelId) : null;
        this._raise('dataDownloadEnds', Sys.EventArgs.Empty);
        if (executor.get_responseAvailable() && executor.get_statusCode() == 200) {
            var d = executor.get_object().d;
            if (panel) {
                panel.style.display = 'none';
            }
            this._raise('dataReady', d.results || (d instanceof Array ? d : [d]));
        }
        else {
            var message = executor.get_responseAvailable() && executor.get_responseData() || 'The data could not be downloaded.';
            if (panel) {
                panel.textContent = message;
                panel.style.display = '';
            }
            this._raise('dataDownloadError', message);
        }
    },

    _raise: function(name, args) {
        var handler = this.get_events().getHandler(name);
        if (handler) {
            handler(this, args);
        }
    }
};

Array.forEach(['dbURI', 'dataFormat', 'pageSize', 'currentPageIndex', 'query', 'expandRecord', 'errorPanelId'], function(name) {
    AstoriaExtenders.AstoriaDSBehavior.prototype['get_' + name] = function() { return this['_' + name]; };
    AstoriaExtenders.AstoriaDSBehavior.prototype['set_' + name] = function(value) { this['_' + name] = value; };
});
Array.forEach(['dataDownloadBegins', 'dataDownloadEnds', 'dataReady', 'dataDownloadError'], function(name) {
    AstoriaExtenders.AstoriaDSBehavior.prototype['add_' + name] = function(handler) { this.get_events().addHandler(name, handler); };
    AstoriaExtenders.AstoriaDSBehavior.prototype['remove_' + name] = function(handler) { this.get_events().removeHandler(name, handler); };
});

AstoriaExtenders.AstoriaDSBehavior.registerClass('AstoriaExtenders.AstoriaDSBehavior', Sys.UI.Behavior);
